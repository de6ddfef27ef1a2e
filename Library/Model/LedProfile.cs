/*
 * Settings data for LEDs: a list of mode records, each holding a mode number, six UInt64 timing
 * values, direction and filter bytes, and three colour slots.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;

namespace Library.Model
{
    //led 1 group ahv data
    public struct LEDModeProfile
    {
        public int _mode;
        public UInt64 _fadeInTime;
        public UInt64 _fadeOutTime;
        public UInt64 _speedATime;
        public UInt64 _speedBTime;
        public UInt64 _speedOnTime;
        public UInt64 _speedOffTime;
        public byte _direction_27;
        public byte _filter_29;
        public byte _brightnessA_34;
        /// <summary>
        /// Each slot stores its colour twice, once as a Color and once as R, G and B bytes. These
        /// are plain public fields, so nothing ties them together.
        /// </summary>
        public Color colorA;
        public byte _colorA_R;
        public byte _colorA_G;
        public byte _colorA_B;
        public byte _brightnessB_40;
        public Color colorB;
        public byte _colorB_R;
        public byte _colorB_G;
        public byte _colorB_B;
        public byte _brightnessC_46;
        public Color colorC;
        public byte _colorC_R;
        public byte _colorC_G;
        public byte _colorC_B;

    }

    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class LedProfile
    {
        /// <summary>
        /// The items are structs, so Items[i]._mode = x will not compile. Copy the item out, change
        /// it, and assign it back.
        /// </summary>
        public List<LEDModeProfile> Items { get; set; }

    }
}
