namespace SQLtool.UC_SQLtool {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class SQLtool : global::System.Configuration.ApplicationSettingsBase {
        
        private static SQLtool defaultInstance = ((SQLtool)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new SQLtool())));
        
        public static SQLtool Default
        {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT tbl_name FROM sqlite_master WHERE type = \'table\' ")]
        public string getTabelsSQL {
            get {
                return ((string)(this["getTabelsSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PRAGMA table_info(\'{table}\')")]
        public string getStructureSQL {
            get {
                return ((string)(this["getStructureSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT * FROM \'{table}\'")]
        public string getAllDataSQL {
            get {
                return ((string)(this["getAllDataSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ATTACH \'{dbPath}\' AS testDB")]
        public string attachDBSQL {
            get {
                return ((string)(this["attachDBSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT * FROM columns WHERE tableName = \'{table}\' OR tableName =\'\"{table}\"\'")]
        public string getAllFieldDataSQL {
            get {
                return ((string)(this["getAllFieldDataSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT * FROM columns WHERE (tableName = \'{table}\' OR tableName = \'\"{table}\"\') an" +
            "d colName = \'{field}\'")]
        public string getFieldDataSQL {
            get {
                return ((string)(this["getFieldDataSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT * FROM tables WHERE tableName =\'{table}\' OR tableName =\'\"{table}\"\'")]
        public string getTableInfoSQL {
            get {
                return ((string)(this["getTableInfoSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT * FROM constraintNames cn, newConstraintColumns cc WHERE cn.constraintKey" +
            " = cc.constraintKey AND (cn.tableName = \'{table}\' OR cn.tableName =\'\"{table}\"\')" +
            " AND cn.constraintType = \'PK\'")]
        public string getPKinfoSQL {
            get {
                return ((string)(this["getPKinfoSQL"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("25")]
        public int pageSize {
            get {
                return ((int)(this["pageSize"]));
            }
            set {
                this["pageSize"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT * FROM {table}")]
        public string getOneRowSQL {
            get {
                return ((string)(this["getOneRowSQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT constraintName FROM constraintNames WHERE (tableName = \'{table}\' OR tableNam" +
            "e =\'\"{table}\"\') AND constraintType = \'FK\'")]
        public string getFKConstraintNames {
            get {
                return ((string)(this["getFKConstraintNames"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT constraintColumn AS constraintColumnName, tableName FROM newReferenceColumns" +
            " INNER JOIN constraintNames ON newReferenceColumns.constraintKey = constraintNames" +
            ".constraintKey WHERE constraintName = \'{constraintName}\'")]
        public string getFKConstraintColumns {
            get {
                return ((string)(this["getFKConstraintColumns"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT referencedColumn AS referencedColumnName,  referencedTable AS referencedTabl" +
            "eName FROM newReferenceColumns INNER JOIN constraintNames ON newReferenceColumns." +
            "constraintKey = constraintNames.constraintKey WHERE constraintName = \'{constraint" +
            "Name}\'")]
        public string getFKConstraintRefColumns {
            get {
                return ((string)(this["getFKConstraintRefColumns"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public global::SQLtool.UC_SQLtool.ConnectionType connectionType {
            get {
                return ((global::SQLtool.UC_SQLtool.ConnectionType)(this["connectionType"]));
            }
            set {
                this["connectionType"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT tableName, colNumber, functionalDescription FROM functionalDescription INNE" +
            "R JOIN columns ON functionalDescription.columnKey = columns.columnKey")]
        public string getFuncDescSQL {
            get {
                return ((string)(this["getFuncDescSQL"]));
            }
        }
    }
}
