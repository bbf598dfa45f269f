namespace Prinonia.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DBCreationFolder {
            get {
                return ((string)(this["DBCreationFolder"]));
            }
            set {
                this["DBCreationFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=localhost;Initial Catalog=MARY;Integrated Security=True")]
        public string DEA_MaryConnectionsString {
            get {
                return ((string)(this["DEA_MaryConnectionsString"]));
            }
            set {
                this["DEA_MaryConnectionsString"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DEA_MetadataPath {
            get {
                return ((string)(this["DEA_MetadataPath"]));
            }
            set {
                this["DEA_MetadataPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DEA_JobPath {
            get {
                return ((string)(this["DEA_JobPath"]));
            }
            set {
                this["DEA_JobPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("AVID.SA.")]
        public string AViD_Prefix {
            get {
                return ((string)(this["AViD_Prefix"]));
            }
            set {
                this["AViD_Prefix"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT t.tableName, t.folder, t.rows, d.relativePath, d.mediaNumber FROM tables t INNER JOIN filesOnDisk d ON d.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND d.fileName = t.folder COLLATE NOCASE AND d.extension = '.xml' COLLATE NOCASE ORDER BY CAST(SUBSTR(t.folder, 6) AS INTEGER)")]
        public string TablesToTest {
            get {
                return ((string)(this["TablesToTest"]));
            }
            set {
                this["TablesToTest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT t.tableName, t.folder FROM tables t WHERE EXISTS (SELECT 1 FROM filesOnDisk d WHERE d.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND d.fileName = t.folder COLLATE NOCASE AND d.extension = '.xml' COLLATE NOCASE) AND NOT EXISTS (SELECT 1 FROM files f WHERE f.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND f.fileName = t.folder COLLATE NOCASE AND f.extension = '.xml' COLLATE NOCASE)")]
        public string TablesNotInFileIndex {
            get {
                return ((string)(this["TablesNotInFileIndex"]));
            }
            set {
                this["TablesNotInFileIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT t.tableName, t.folder FROM tables t WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk d WHERE d.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND d.fileName = t.folder COLLATE NOCASE AND d.extension = '.xml' COLLATE NOCASE) AND NOT EXISTS (SELECT 1 FROM files f WHERE f.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND f.fileName = t.folder COLLATE NOCASE AND f.extension = '.xml' COLLATE NOCASE)")]
        public string TablesOnlyInTableIndex {
            get {
                return ((string)(this["TablesOnlyInTableIndex"]));
            }
            set {
                this["TablesOnlyInTableIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT f.relativePath AS path, f.fileName, f.mediaNumber, t.tableName FROM tables t INNER JOIN files f ON f.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND f.fileName = t.folder COLLATE NOCASE AND f.extension = '.xml' COLLATE NOCASE WHERE NOT EXISTS (SELECT 1 FROM filesOnDisk d WHERE d.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND d.fileName = t.folder COLLATE NOCASE AND d.extension = '.xml' COLLATE NOCASE)")]
        public string TablesNotOnDisk {
            get {
                return ((string)(this["TablesNotOnDisk"]));
            }
            set {
                this["TablesNotOnDisk"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT d.relativePath, d.fileName, d.mediaNumber FROM filesOnDisk d INNER JOIN files f ON f.mediaNumber = d.mediaNumber AND f.relativePath = d.relativePath COLLATE NOCASE AND f.fileName = d.fileName COLLATE NOCASE AND f.extension = d.extension COLLATE NOCASE WHERE d.relativePath LIKE '\\Tables\\%' AND d.extension = '.xml' COLLATE NOCASE AND NOT EXISTS (SELECT 1 FROM tables t WHERE d.relativePath = '\\Tables\\' || t.folder COLLATE NOCASE AND d.fileName = t.folder COLLATE NOCASE AND d.extension = '.xml' COLLATE NOCASE)")]
        public string tablesNotInTableIndex {
            get {
                return ((string)(this["tablesNotInTableIndex"]));
            }
            set {
                this["tablesNotInTableIndex"] = value;
            }
        }

    }
}
