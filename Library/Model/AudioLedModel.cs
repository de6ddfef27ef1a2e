/*
 * Holds LED lighting settings and sends them to the device as 64-byte set reports through an
 * AudioLibModel. Each public setter writes a value and a 0x01 flag into one private struct, then
 * calls Send_USB_Command. That method copies the header and every struct into the persistent set
 * buffer, sends it, and clears the flag bytes in the buffer. The mode byte is written into that
 * buffer directly by SelectLed_Mode and is copied from no struct, so it keeps its last value
 * across sends. GetLedModeDefault builds a separate query buffer and returns the reply array, or
 * null.
 */
using System.Windows;
using System.Xml.Schema;
using System.Drawing;

using Thesycon.Model;
using System.Collections.Generic;
using Library.Model;


namespace Library.Model
{
    /// <summary>
    /// Keeps LED settings in small structs and copies them into a 64-byte report on every send.
    /// Header bytes 0-2 are EA 01 20, byte 4 is the mode, and bytes 8-50 hold flag/value groups.
    /// </summary>
    public class AudioLedModel 
    {
        #region Variable LED

        List<byte> _usbSet;


        /// <summary>
        /// Persistent set report. Bytes 3, 5 and 7 are never written and byte 6 only in the
        /// constructor, so they stay 0x00 on every send, as do bytes 51-63.
        /// </summary>
        byte[] _usbSetCommand = new byte[64];
        /// <summary>
        /// A buffer kept apart from the set report, so building a query never changes the mode byte
        /// or the flags waiting in the set buffer.
        /// </summary>
        byte[] _usbGetCommand = new byte[64];

        /// <summary>
        /// Each LED model creates its own AudioLibModel, but the driver API objects and device
        /// handle are static, so only the first construction in the process loads and opens
        /// anything.
        /// </summary>
        AudioLibModel usbLib = new AudioLibModel();


        #endregion Variable LED

        #region Variable_XMOS_basic_header

        /// <summary>
        /// Each struct field name ends in the byte offset it is copied to in Send_USB_Command.
        /// </summary>
        _SetLedHeader BasicCmdheader;

        #endregion Variable_XMOS_basic_header

        #region Variable_XMOS_setting_value
        /// <summary>
        /// As struct fields these all start zeroed, so each flag is 0x00 and its group goes out
        /// unflagged until that group's setter runs.
        /// </summary>
        _FadeIn fadeIn;

        _FadeOut fadeOut;

        _SpeedATime speedatime;

        /// <summary>
        /// The constructor gives this group no defaults, so its three bytes stay 0x00 from struct
        /// initialisation until SetSpeedBtime runs.
        /// </summary>
        _SpeedBTime speedbtime;

        _SpeedOn speedon;

        _SpeedOff speedoff;

        _Direction direction;

        _Filter filter;


        _BrightnessA brightnessA;

        _ColorA colorA;


        _BrightnessB brightnessB;

        _ColorB colorB;

        _BrightnessC brightnessC;
        _ColorC colorC;


        #endregion

        #region XMOS_command_structures

        /// <summary>
        /// None of these structs covers bytes 30-32, so those bytes are never written by this
        /// class.
        /// </summary>
        private struct _SetLedHeader
        {
            public byte _byte_0;
            public byte _byte_1;
            public byte _byte_2;
        }

        private struct _FadeIn
        {
            public byte _fadeInFlag_8;
            public byte _fadeInHighByte_9;
            public byte _fadeInLowByte_10;
        }

        private struct _FadeOut
        {
            public byte _fadeOutFlag_11;
            public byte _fadeOutHighByte_12;
            public byte _fadeOutLowByte_13;
        }

        private struct _SpeedATime
        {
            public byte _speedATimeFlag_14;
            public byte _speedATimeHighByte_15;
            public byte _speedATimeLowByte_16;
        }

        private struct _SpeedBTime
        {
            public byte _speedBTimeFlag_17;
            public byte _speedBTimeHighByte_18;
            public byte _speedBTimeLowByte_19;
        }

        private struct _SpeedOn
        {
            public byte _speedOnFlag_20;
            public byte _speedOnHighByte_21;
            public byte _speedOnLowByte_22;
        }

        private struct _SpeedOff
        {
            public byte _speedOffFlag_23;
            public byte _speedOffHighByte_24;
            public byte _speedOffLowByte_25;
        }

        private struct _Direction
        {
            public byte _directionFlag_26;
            public byte _direction_27;
        }

        private struct _Filter
        {
            public byte _filterFlag_28;
            public byte _filter_29;
        }

        private struct _BrightnessA
        {
            public byte _brightnessAFlag_33;
            public byte _brightnessA_34;
        }

        private struct _ColorA
        {
            public byte _colorAFlag_35;
            public byte _colorA_R_36;
            public byte _colorA_G_37;
            public byte _colorA_B_38;
        }

        private struct _BrightnessB
        {
            public byte _brightnessBFlag_39;
            public byte _brightnessB_40;
        }

        private struct _ColorB
        {
            public byte _colorBFlag_41;
            public byte _colorB_R_42;
            public byte _colorB_G_43;
            public byte _colorB_B_44;
        }

        private struct _BrightnessC
        {
            public byte _brightnessCFlag_45;
            public byte _brightnessC_46;
        }

        private struct _ColorC
        {
            public byte _colorCFlag_47;
            public byte _colorC_R_48;
            public byte _colorC_G_49;
            public byte _colorC_B_50;
        }

        #endregion XMOS_command_structures

        #region Variable_XMOS_mode_setting
        /// <summary>
        /// These are UI indexes for SelectLed_Mode, not the bytes sent. Indexes 0-4 equal their
        /// byte, 5-8 send the index plus 1, and 9-10 send the index plus 2.
        /// </summary>
        public enum iLedMode
        {
            Off = 0,
            On = 1,
            Pulse = 2,
            Breathing = 3,
            Rainbow = 4,
            SimpleWave = 5,
            AdvanceWave = 6,
            Mist = 7,
            Sonic = 8,

            Lightning = 9,
            Flow = 10,
            Firework = 11,
            Frequency = 12,
        };

        private byte _bMode;
        #endregion Variable_XMOS_mode_setting
        #region JALNOVEX_XMOS_basic_header

        

        /// <summary>
        /// -1 makes the first assignment of any mode, including 0, differ from the stored value, so
        /// the first set always sends.
        /// </summary>
        private int selectled_Mode = -1;


        #endregion JALNOVEX_XMOS_basic_header

        #region Constructor
        /// <summary>
        /// Fills the header struct first, because Send_USB_Command copies bytes 0-2 from it again
        /// on every send.
        /// </summary>
        public AudioLedModel()
        {
            // Byte 2 is 0x20 here, where AudioEQModel puts 0x30 in the same position.
            BasicCmdheader._byte_0 = 0xEA;
            BasicCmdheader._byte_1 = 0x01;
            BasicCmdheader._byte_2 = 0x20;

            _usbSetCommand[0] = BasicCmdheader._byte_0;
            _usbSetCommand[1] = BasicCmdheader._byte_1;
            _usbSetCommand[2] = BasicCmdheader._byte_2;
            // Byte 6 is 0x00 in set reports. GetLedModeDefault writes 0x01 only into its own
            // buffer, so this byte never needs resetting after a query.
            _usbSetCommand[6] = 0x00;

            #region LedModeBase



            // No flag is set here, so these defaults are sent only for a group whose setter raises
            // its flag.
            fadeIn._fadeInHighByte_9 = 0x00;
            fadeIn._fadeInLowByte_10 = 0x00;

            fadeOut._fadeOutHighByte_12 = 0x00;
            fadeOut._fadeOutLowByte_13 = 0x00;


            speedatime._speedATimeHighByte_15 = 0x00;
            speedatime._speedATimeLowByte_16 = 0x00;

            speedon._speedOnHighByte_21 = 0x00;
            speedon._speedOnLowByte_22 = 0x00;

            speedoff._speedOffHighByte_24 = 0x00;
            speedoff._speedOffLowByte_25 = 0x00;

            direction._direction_27 = 0x00;

            filter._filter_29 = 0x00;

            #endregion LedModeBase

            // Default colours are A red, B green and C blue, each at brightness 0xFF.
            brightnessA._brightnessA_34 = 0xFF;
            colorA._colorA_R_36 = 0xFF;
            colorA._colorA_B_38 = 0x00;
            colorA._colorA_G_37 = 0x00;

            brightnessB._brightnessB_40 = 0xFF;
            colorB._colorB_R_42 = 0x00;
            colorB._colorB_G_43 = 0xFF;
            colorB._colorB_B_44 = 0x00;

            brightnessC._brightnessC_46 = 0xFF;
            colorC._colorC_R_48 = 0x00;
            colorC._colorC_G_49 = 0x00;
            colorC._colorC_B_50 = 0xFF;

        }
        #endregion

        /// <summary>
        /// Setters change only the structs, so this call is what moves their values into the
        /// report. Byte 4, the mode, is not copied here, so before any SelectLed_Mode assignment it
        /// is sent as 0x00.
        /// </summary>
        public void Send_USB_Command()
        {
            // Every send carries all groups, but the device sees the flag bytes to tell which
            // groups changed.
            _usbSetCommand[0] = BasicCmdheader._byte_0;
            _usbSetCommand[1] = BasicCmdheader._byte_1;
            _usbSetCommand[2] = BasicCmdheader._byte_2;



            // Each group is a flag followed by its value bytes. The flag is 0x01 once the group's
            // setter has run at least once, and 0x00 before that.
            _usbSetCommand[8] = fadeIn._fadeInFlag_8;
            _usbSetCommand[9] = fadeIn._fadeInHighByte_9;
            _usbSetCommand[10] = fadeIn._fadeInLowByte_10;


            _usbSetCommand[11] = fadeOut._fadeOutFlag_11;
            _usbSetCommand[12] = fadeOut._fadeOutHighByte_12;
            _usbSetCommand[13] = fadeOut._fadeOutLowByte_13;

            _usbSetCommand[14] = speedatime._speedATimeFlag_14;
            _usbSetCommand[15] = speedatime._speedATimeHighByte_15;
            _usbSetCommand[16] = speedatime._speedATimeLowByte_16;

            _usbSetCommand[17] = speedbtime._speedBTimeFlag_17;
            _usbSetCommand[18] = speedbtime._speedBTimeHighByte_18;
            _usbSetCommand[19] = speedbtime._speedBTimeLowByte_19;


            _usbSetCommand[20] = speedon._speedOnFlag_20;
            _usbSetCommand[21] = speedon._speedOnHighByte_21;
            _usbSetCommand[22] = speedon._speedOnLowByte_22;

            _usbSetCommand[23] = speedoff._speedOffFlag_23;
            _usbSetCommand[24] = speedoff._speedOffHighByte_24;
            _usbSetCommand[25] = speedoff._speedOffLowByte_25;

            _usbSetCommand[26] = direction._directionFlag_26;
            _usbSetCommand[27] = direction._direction_27;

            _usbSetCommand[28] = filter._filterFlag_28;
            _usbSetCommand[29] = filter._filter_29;



            _usbSetCommand[33] = brightnessA._brightnessAFlag_33;
            _usbSetCommand[34] = brightnessA._brightnessA_34;


            _usbSetCommand[35] = colorA._colorAFlag_35;
            _usbSetCommand[36] = colorA._colorA_R_36;
            _usbSetCommand[37] = colorA._colorA_G_37;
            _usbSetCommand[38] = colorA._colorA_B_38;

            _usbSetCommand[39] = brightnessB._brightnessBFlag_39;
            _usbSetCommand[40] = brightnessB._brightnessB_40;

            _usbSetCommand[41] = colorB._colorBFlag_41;
            _usbSetCommand[42] = colorB._colorB_R_42;
            _usbSetCommand[43] = colorB._colorB_G_43;
            _usbSetCommand[44] = colorB._colorB_B_44;

            _usbSetCommand[45] = brightnessC._brightnessCFlag_45;
            _usbSetCommand[46] = brightnessC._brightnessC_46;

            _usbSetCommand[47] = colorC._colorCFlag_47;
            _usbSetCommand[48] = colorC._colorC_R_48;
            _usbSetCommand[49] = colorC._colorC_G_49;
            _usbSetCommand[50] = colorC._colorC_B_50;


            // CmdSetUSB keeps a reference to this array, and a failed transfer is only traced. So
            // the clearing below runs either way, and no error reaches the caller.
            usbLib.CmdSetUSB(_usbSetCommand);

            // This clears the flags in the buffer only. The struct flags stay at 0x01, so the next
            // send copies them back and a group, once set, is flagged on every later send.
            SetFlagTo0();
        }

        #region UI_Link_功能
        ///<summary>Set the Produce Mode</summary>
        public int SelectLed_Mode
        {
            // Returns -1 until the first assignment.
            get { return selectled_Mode; }
            set
            {
                // Assigning the current mode again sends nothing.
                if (selectled_Mode != value)
                {
                    // The value is stored before the switch, so an index with no case still
                    // becomes current, and assigning it again sends nothing.
                    selectled_Mode = value;
                    // UI index and device byte differ from index 5 on. The device skips 0x05 and
                    // 0x0A, so for example index 9 sends 0x0b. Indexes 11 and 12 from iLedMode
                    // fall to default, leave byte 4 unchanged, and still trigger a send.
                    switch (selectled_Mode)
                    {
                        #region LED mode

                        // Cases 0 to 4 send the index unchanged.
                        case 0:
                            _usbSetCommand[4] = 0x00;
                            break;
                        case 1:
                            _usbSetCommand[4] = 0x01;
                            break;
                        case 2:
                            _usbSetCommand[4] = 0x02;
                            break;
                        case 3:
                            _usbSetCommand[4] = 0x03;
                            break;
                        case 4:
                            _usbSetCommand[4] = 0x04;
                            break;
                        case 5:
                            _usbSetCommand[4] = 0x06;
                            break;
                        case 6:
                            _usbSetCommand[4] = 0x07;
                            break;
                        case 7:
                            _usbSetCommand[4] = 0x08;
                            break;

                        case 8:
                            _usbSetCommand[4] = 0x09;
                            break;
                        case 9:
                            _usbSetCommand[4] = 0x0b;
                            break;
                        case 10:
                            _usbSetCommand[4] = 0x0c;
                            break;

                        default:
                            break;
                        #endregion

                    }

                    // Also sends for an index with no case. That report carries the previous mode
                    // byte and every group whose flag has ever been set.
                    Send_USB_Command();
                }
            }
        }

        #endregion

        #region fadein & fadeout & speedATime & speedBTime & speedonTime & speedoffTime & direction & filter & brightnessA & BrightnessB B & brightnessC & colorA & colorB C

        #region USB transfer fadein value and send
        /// <summary>
        /// Each timing value is split into a high byte and a low byte. For example, 500 is sent as
        /// byHTime 0x01 and byLTime 0xF4.
        /// </summary>
        public void SetFadeInvalue(byte byHTime, byte byLTime)
        {
            // From this call on, fade-in is flagged in the struct. For example, a later SetColorA
            // send also repeats bytes 9-10 with byte 8 set to 0x01.
            this.fadeIn._fadeInFlag_8 = 0x01;
            this.fadeIn._fadeInHighByte_9 = byHTime;
            this.fadeIn._fadeInLowByte_10 = byLTime;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer fadeout value and send
        /// <summary>
        /// Same pattern as SetFadeInvalue, for bytes 11-13. Callers split the value into its high
        /// and low bytes themselves.
        /// </summary>
        public void SetFadeOutvalue(byte byHTime, byte byLTime)
        {
            this.fadeOut._fadeOutFlag_11 = 0x01;//this 0x01
            this.fadeOut._fadeOutHighByte_12 = byHTime;
            this.fadeOut._fadeOutLowByte_13 = byLTime;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer speedATime value and send
        /// <summary>
        /// Writes bytes 14-16. There is no range check, since each part is already a byte.
        /// </summary>
        public void SetSpeedAtime(byte byHTime, byte byLTime)
        {
            this.speedatime._speedATimeFlag_14 = 0x01;//this 0x01
            this.speedatime._speedATimeHighByte_15 = byHTime;
            this.speedatime._speedATimeLowByte_16 = byLTime;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer speedBTime value and send
        /// <summary>
        /// Writes bytes 17-19. Until this first runs, the group is sent as 00 00 00.
        /// </summary>
        public void SetSpeedBtime(byte byHTime, byte byLTime)
        {
            this.speedbtime._speedBTimeFlag_17 = 0x01;//this 0x01
            this.speedbtime._speedBTimeHighByte_18 = byHTime;
            this.speedbtime._speedBTimeLowByte_19 = byLTime;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer speedonTime value   and send
        /// <summary>
        /// Writes bytes 20-22. Each call sends at once, so setting both the on time and the off
        /// time takes two transfers.
        /// </summary>
        public void SetSpeedONtime(byte byHTime, byte byLTime)
        {
            this.speedon._speedOnFlag_20 = 0x01;//this 0x01
            this.speedon._speedOnHighByte_21 = byHTime;
            this.speedon._speedOnLowByte_22 = byLTime;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer speedoffTime value   and send
        /// <summary>
        /// Writes bytes 23-25. For example, a time of 1000 is passed as 0x03 and 0xE8.
        /// </summary>
        public void SetSpeedOFFtime(byte byHTime, byte byLTime)
        {
            this.speedoff._speedOffFlag_23 = 0x01;//this 0x01
            this.speedoff._speedOffHighByte_24 = byHTime;
            this.speedoff._speedOffLowByte_25 = byLTime;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer direction value and send
        /// <summary>
        /// One value byte at offset 27, with its flag at 26. Any byte value is passed on unchanged.
        /// </summary>
        public void SetDirection(byte bySet)//方向
        {
            this.direction._directionFlag_26 = 0x01;//this 0x01

            direction._direction_27 = bySet;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer filter value  and send  

        /// <summary>
        /// Writes the flag at 28 and the unchecked value at 29, then sends.
        /// </summary>
        public void SetFilter(byte bySet)
        {
            filter._filterFlag_28 = 0x01;//this 0x01
            filter._filter_29 = bySet;

            Send_USB_Command();
        }

        #endregion

        #region USB transfer brightnessA value  and send
        /// <summary>
        /// Replaces the 0xFF default held for byte 34 and raises the flag at 33.
        /// </summary>
        public void SetBrightnessA(byte bySet)
        {
            this.brightnessA._brightnessAFlag_33 = 0x01;//this 0x01
            this.brightnessA._brightnessA_34 = bySet;
            Send_USB_Command();
        }

        #endregion

        #region USB transfer brightnessB value  and send
        /// <summary>
        /// Writes bytes 39-40, replacing the 0xFF default.
        /// </summary>
        public void SetBrightnessB(byte bySet)
        {
            this.brightnessB._brightnessBFlag_39 = 0x01;//this 0x01
            this.brightnessB._brightnessB_40 = bySet;
            Send_USB_Command();
        }

        #endregion

        #region USB transfer brightnessC value  and send
        /// <summary>
        /// Writes bytes 45-46, replacing the 0xFF default.
        /// </summary>
        public void SetBrightnessC(byte bySet)
        {
            this.brightnessC._brightnessCFlag_45 = 0x01;//this 0x01
            this.brightnessC._brightnessC_46 = bySet;
            Send_USB_Command();
        }

        #endregion

        #region USB transfer colorA value  and send
        /// <summary>
        /// Only R, G and B are sent. Alpha is dropped.
        /// </summary>
        public void SetColorA(System.Drawing.Color setColor)
        {
            // For example, Color.FromArgb(128, 10, 20, 30) puts 0A 14 1E into bytes 36-38.
            colorA._colorAFlag_35 = 0x01;
            colorA._colorA_R_36 = setColor.R;
            colorA._colorA_G_37 = setColor.G;
            colorA._colorA_B_38 = setColor.B;
            Send_USB_Command();
        }

        #endregion

        #region USB transfer colorB value  and send
        /// <summary>
        /// Same as SetColorA, for bytes 41-44. The green default is replaced.
        /// </summary>
        public void SetColorB(System.Drawing.Color setColor)
        {
            colorB._colorBFlag_41 = 0x01;
            colorB._colorB_R_42 = setColor.R;
            colorB._colorB_G_43 = setColor.G;
            colorB._colorB_B_44 = setColor.B;
            Send_USB_Command();
        }

        #endregion

        #region USB transfer colorC value  and send
        /// <summary>
        /// Same as SetColorA, for bytes 47-50. The blue default is replaced.
        /// </summary>
        public void SetColorC(System.Drawing.Color setColor)
        {
            colorC._colorCFlag_47 = 0x01;
            colorC._colorC_R_48 = setColor.R;
            colorC._colorC_G_49 = setColor.G;
            colorC._colorC_B_50 = setColor.B;
            Send_USB_Command();
        }

        #endregion


        #endregion

        #region Reflash_send_value_select false
        /// <summary>
        /// Clears every flag byte written by Send_USB_Command: 8, 11, 14, 17, 20, 23, 26, 28, 33,
        /// 35, 39, 41, 45 and 47.
        /// </summary>
        public void SetFlagTo0()
        {
            // Only the array changes and nothing is sent. Called on its own, this has no effect on
            // later sends, because they copy the flags from the structs again.
            _usbSetCommand[8] = 0x00;
            _usbSetCommand[11] = 0x00;
            _usbSetCommand[14] = 0x00;
            _usbSetCommand[17] = 0x00;
            _usbSetCommand[20] = 0x00;
            _usbSetCommand[23] = 0x00;
            _usbSetCommand[26] = 0x00;
            _usbSetCommand[28] = 0x00;
            _usbSetCommand[33] = 0x00;
            _usbSetCommand[35] = 0x00;
            _usbSetCommand[39] = 0x00;
            _usbSetCommand[41] = 0x00;
            _usbSetCommand[45] = 0x00;
            _usbSetCommand[47] = 0x00;
        }
        #endregion


        //GetXMOS_Value

        public byte[] GetLedModeDefault()
        {
            // Clears the whole buffer so no bytes from an earlier query remain past byte 6.
            for (int i = 0; i < 64; i++)
            {
                _usbGetCommand[i] = 0x00;
            }


            // The header is the same EA 01 20 used by set reports. Only byte 6 tells the two
            // apart.
            _usbGetCommand[0] = BasicCmdheader._byte_0;
            _usbGetCommand[1] = BasicCmdheader._byte_1;
            _usbGetCommand[2] = BasicCmdheader._byte_2;
            _usbGetCommand[3] = 0x00;
            _usbGetCommand[4] = 0x00;
            _usbGetCommand[5] = 0x00;
            // Byte 6 = 0x01 is the same value GetEQCommand writes before its read.
            _usbGetCommand[6] = 0x01;


            // The returned array is a new one filled by the IN request, or null when it fails.
            return usbLib.CmdGetUSB(_usbGetCommand);
        }


    }
}
