namespace SQLtool.UC_SQLtool.InfoWindow
{
    using System.Drawing;

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class InfoWindowSettings : global::System.Configuration.ApplicationSettingsBase
    {

        private static InfoWindowSettings defaultInstance = ((InfoWindowSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new InfoWindowSettings())));

        public static InfoWindowSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500, 100")]
        public System.Drawing.Point InfoWindowLocation {
            get {
                return ((System.Drawing.Point)(this["InfoWindowLocation"]));
            }
            set {
                this["InfoWindowLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300, 500")]
        public System.Drawing.Size InfoWindowSize {
            get {
                return ((System.Drawing.Size)(this["InfoWindowSize"]));
            }
            set {
                this["InfoWindowSize"] = value;
            }
        }
    }
}
