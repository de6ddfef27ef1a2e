/*
 * Settings data for the equalizer: a profile holds groups, and each group has a number, a name, a
 * Select value and a list of per-app entries with ten integer band levels.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Library.Model
{
    public struct EQAppSetting
    {
        public string appname;
        public int _32Hz;
        public int _64Hz;
        public int _125Hz;
        public int _250Hz;
        public int _500Hz;
        public int _1KHz;
        public int _2KHz;
        public int _4KHz;
        public int _8KHz;
        public int _16KHz;
    }

    public class FWEQSGroupSetting
    {
        public uint Group { get; set; }
        public string groupname { get; set; }
        public int Select { get; set; }
        public List<EQAppSetting> Items { get; set; }
    }

    /// <summary>
    /// This attribute marks the whole profile to be stored as XML when it is kept as an application
    /// setting.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class EQProfile
    {
        public List<FWEQSGroupSetting> Items { get; set; }
    }
}
