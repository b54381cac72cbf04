namespace ReportModel.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>The report base: every ping is this address plus its own arguments.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://stats.example/c.gif?act=/event&pro=pcclient&dty=pas")]
        public string str1 {
            get {
                return ((string)(this["str1"]));
            }
            set {
                this["str1"] = value;
            }
        }
    }
}
