using System.Configuration;

namespace Fenladex.Common.PasswordManager.Properties
{
    /// <summary>The password manager's settings, saved per user.</summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>The folder of GlobalPasswords.txt.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string GlobalPasswordPath
        {
            get { return (string)this["GlobalPasswordPath"]; }
            set { this["GlobalPasswordPath"] = value; }
        }

        /// <summary>The encrypted local passwords.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PasswordData
        {
            get { return (string)this["PasswordData"]; }
            set { this["PasswordData"] = value; }
        }

        /// <summary>Whether the global passwords come from the web service.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ServerEnabled
        {
            get { return (bool)this["ServerEnabled"]; }
            set { this["ServerEnabled"] = value; }
        }

        /// <summary>The web service URL.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ServerUrl
        {
            get { return (string)this["ServerUrl"]; }
            set { this["ServerUrl"] = value; }
        }
    }
}
