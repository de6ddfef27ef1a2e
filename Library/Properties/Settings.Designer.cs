namespace Library.Properties
{
    /// <summary>
    /// The user's settings, kept per user by the .NET settings provider.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StartMinimized
        {
            get { return ((bool)(this["StartMinimized"])); }
            set { this["StartMinimized"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsUpgradeRequired
        {
            get { return ((bool)(this["IsUpgradeRequired"])); }
            set { this["IsUpgradeRequired"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NUA_First_Audio
        {
            get { return ((bool)(this["NUA_First_Audio"])); }
            set { this["NUA_First_Audio"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LogEnable
        {
            get { return ((bool)(this["LogEnable"])); }
            set { this["LogEnable"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%APPDATA%\\NUAudio\\")]
        public string DataPath
        {
            get { return ((string)(this["DataPath"])); }
            set { this["DataPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NUAudioLog_")]
        public string LogFile
        {
            get { return ((string)(this["LogFile"])); }
            set { this["LogFile"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EQAdvanMode
        {
            get { return ((bool)(this["EQAdvanMode"])); }
            set { this["EQAdvanMode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::Library.Model.EQProfile EQGroup0
        {
            get { return ((global::Library.Model.EQProfile)(this["EQGroup0"])); }
            set { this["EQGroup0"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::Library.Model.EQProfile EQGroup1
        {
            get { return ((global::Library.Model.EQProfile)(this["EQGroup1"])); }
            set { this["EQGroup1"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int EQGroup_Select
        {
            get { return ((int)(this["EQGroup_Select"])); }
            set { this["EQGroup_Select"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::Library.Model.LedProfile LED_mode_index
        {
            get { return ((global::Library.Model.LedProfile)(this["LED_mode_index"])); }
            set { this["LED_mode_index"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int LED_select
        {
            get { return ((int)(this["LED_select"])); }
            set { this["LED_select"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MicSelect
        {
            get { return ((int)(this["MicSelect"])); }
            set { this["MicSelect"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("38")]
        public int headphone_L
        {
            get { return ((int)(this["headphone_L"])); }
            set { this["headphone_L"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("38")]
        public int headphone_R
        {
            get { return ((int)(this["headphone_R"])); }
            set { this["headphone_R"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool headphonemute
        {
            get { return ((bool)(this["headphonemute"])); }
            set { this["headphonemute"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool lineoutmute
        {
            get { return ((bool)(this["lineoutmute"])); }
            set { this["lineoutmute"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int headphoneselect
        {
            get { return ((int)(this["headphoneselect"])); }
            set { this["headphoneselect"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int defaultBitSample
        {
            get { return ((int)(this["defaultBitSample"])); }
            set { this["defaultBitSample"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int pcmOut
        {
            get { return ((int)(this["pcmOut"])); }
            set { this["pcmOut"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int pcmIn
        {
            get { return ((int)(this["pcmIn"])); }
            set { this["pcmIn"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public uint General_UpdateType
        {
            get { return ((uint)(this["General_UpdateType"])); }
            set { this["General_UpdateType"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string General_UpdateLast
        {
            get { return ((string)(this["General_UpdateLast"])); }
            set { this["General_UpdateLast"] = value; }
        }
    }
}
