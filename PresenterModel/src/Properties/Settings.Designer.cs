namespace PresenterModel.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>The launch guid of this machine (WebSocketService.DoLaunchAsync).</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DoLaunch {
            get {
                return ((string)(this["DoLaunch"]));
            }
            set {
                this["DoLaunch"] = value;
            }
        }

        /// <summary>Base64 of a Jce LocalProtocol.DoLaunch: the launch guid of each presenter uid.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string vDoLaunch {
            get {
                return ((string)(this["vDoLaunch"]));
            }
            set {
                this["vDoLaunch"] = value;
            }
        }
    }
}
