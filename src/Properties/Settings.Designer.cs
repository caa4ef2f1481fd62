namespace BlogBot.Properties {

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
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseSmartEnabling {
            get {
                return ((bool)(this["UseSmartEnabling"]));
            }
            set {
                this["UseSmartEnabling"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DownloadJpgFiles {
            get {
                return ((bool)(this["DownloadJpgFiles"]));
            }
            set {
                this["DownloadJpgFiles"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DownloadPngFiles {
            get {
                return ((bool)(this["DownloadPngFiles"]));
            }
            set {
                this["DownloadPngFiles"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DownloadGifFiles {
            get {
                return ((bool)(this["DownloadGifFiles"]));
            }
            set {
                this["DownloadGifFiles"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DownloadOtherFiles {
            get {
                return ((bool)(this["DownloadOtherFiles"]));
            }
            set {
                this["DownloadOtherFiles"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Delete")]
        public string FilterTumblrImages {
            get {
                return ((string)(this["FilterTumblrImages"]));
            }
            set {
                this["FilterTumblrImages"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MoveToSubdir")]
        public string FilterBlankImages {
            get {
                return ((string)(this["FilterBlankImages"]));
            }
            set {
                this["FilterBlankImages"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Ask")]
        public string TimeoutAction {
            get {
                return ((string)(this["TimeoutAction"]));
            }
            set {
                this["TimeoutAction"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int ThreadSleepValue {
            get {
                return ((int)(this["ThreadSleepValue"]));
            }
            set {
                this["ThreadSleepValue"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int StopAfter {
            get {
                return ((int)(this["StopAfter"]));
            }
            set {
                this["StopAfter"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.tumblr.com/v2/")]
        public string TumblrApiAddress {
            get {
                return ((string)(this["TumblrApiAddress"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.instagram.com/v1/")]
        public string InstagramApiAddress {
            get {
                return ((string)(this["InstagramApiAddress"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.flickr.com/services/rest/")]
        public string FlickrApiAddress {
            get {
                return ((string)(this["FlickrApiAddress"]));
            }
        }
    }
}
