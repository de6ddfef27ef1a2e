/*
 * Presents the sound card's endpoints, card register settings and audio effects to the view as
 * bindable properties. Endpoint choice, volumes, mutes and peak meters come from the shared
 * AudioCoreModel. Its events are routed into setters that raise change notifications, and user
 * changes go back to the model. Headphone level and mute, line-out mute, port choice and mic boost
 * are written into one 64-byte buffer that AudioLibModel.CmdSetUSB sends, and each is saved in the
 * application settings. Effect switches, modes and levels go to NahimicAPOModel, and the
 * constructor keeps a fixed order: build the rate list, read the model, hook events, replay saved
 * settings, read effect state, then apply first-run defaults.
 */
using Library.Model;
using MyNetLibrary.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Library.Interface;
using Microsoft.Win32;

namespace Library.ViewModel
{
    /// <summary>
    /// View model behind the sound-device page. It mirrors the shared AudioCoreModel, sends
    /// register writes to the card through AudioLibModel, drives the Nahimic effects, and keeps
    /// user choices in the application settings.
    /// </summary>
    public class SoundDeviceVM : ViewModelBase, INavigator
    {
        #region Private Variable

        /// <summary>
        /// The constructor hooks this model's events, and nothing in this class unhooks them, so
        /// the handlers keep running for as long as the model raises those events.
        /// </summary>
        AudioCoreModel myCoreAudio = AudioCoreModel.Instance;

        /// <summary>
        /// Sends each finished command buffer through CmdSetUSB. It is also queried through GetASIO
        /// when every endpoint is missing.
        /// </summary>
        AudioLibModel usbLib = new AudioLibModel();
        /// <summary>
        /// One 64-byte USB command buffer serves every setter below. Bytes 0..2 are always written
        /// as the same header. Other bytes keep whatever an earlier setter put there, so each send
        /// also carries the last mic-boost, headphone, mic-port and line-out bytes.
        /// </summary>
        byte[] _usbSetCommand = new byte[64];

        /// <summary>
        /// Receives every effect state, mode, gain and level set below. Some getters,
        /// IsNahimicVolume and NahimicReverbFilter, read straight from it instead of from a local
        /// field.
        /// </summary>
        NahimicAPOModel nahimicAPOeffect = new NahimicAPOModel();

        /// <summary>
        /// Starts true, then the top of the constructor sets it to the inverse of NahimicSDKStatus.
        /// </summary>
        private bool isNahimicSDKNotReady = true;

        /// <summary>
        /// True when the speaker is the default render device or neither render endpoint is
        /// selected, and false when SPDIF is. Several getters and setters below rewrite it as a
        /// side effect.
        /// </summary>
        private bool isDefRenderDeviceChecked = true;
        private bool isDefCaptureDeviceChecked = true;

        /// <summary>
        /// Copy of the NUA_First_Audio setting, read and cleared only inside AudioFirstRun.
        /// </summary>
        bool _isAudioFirst;

        /// <summary>
        /// Set true by OnActivated and false by OnDeactivated, in both cases only for the
        /// SOUND_DEVICE function.
        /// </summary>
        private bool isSoundDeviceVisible;
        /// <summary>
        /// The four selection flags start true, but the constructor replaces them from the core
        /// model before any binding reads them. Their setters keep speaker/SPDIF and
        /// microphone/line-in as opposite pairs.
        /// </summary>
        private bool isSpeakerChecked = true;
        private bool isSPDIFChecked = true;
        private bool isMicrophoneChecked = true;
        private bool isLineInChecked = true;

        /// <summary>
        /// With a link flag on, a write to one channel is copied to the other, so a single slider
        /// moves both channels.
        /// </summary>
        private bool speakerVol_L_R_Link = true;
        private bool spdif_L_R_Link = true;
        private bool linein_L_R_Link = true;

        /// <summary>
        /// Only the default-device handler changes this: true when all four endpoints are missing
        /// and the ASIO info reports non-zero flags.
        /// </summary>
        private bool isASIO_DSDmode = false;

        /// <summary>
        /// A mask is raised when a whole direction has no endpoint: neither speaker nor SPDIF for
        /// render, or neither microphone nor line-in for capture.
        /// </summary>
        private bool isSpeakerMask = false;
        private bool isMICMask = false;

        /// <summary>
        /// Last values written by SpeakerVolume_L and SpeakerVolume_R, not the model's values. Each
        /// new value is compared with these to skip repeats and to end the linked L/R recursion.
        /// </summary>
        private int _speakerVolume_L = 0;
        private int _speakerVolume_R = 0;

        /// <summary>
        /// Boost level, valid from 0 to 3, and its label: "Off" for 0 and "Lv" plus the level
        /// otherwise, such as "Lv3".
        /// </summary>
        private int _micBoost = 0;
        private string _micBoostLvString = "Off";

        /// <summary>
        /// These hold the raw headphone level, copied from Headphone_DS1882_L/R after each change,
        /// for display bindings.
        /// </summary>
        private int headphone1882SettingStringL = 0;
        private int headphone1882SettingStringR = 0;

        /// <summary>
        /// When on, a headphone level set on one channel is copied to the other through that
        /// channel's property setter.
        /// </summary>
        private bool isHeadphone_DS1882_Link = true;
        /// <summary>
        /// This field is not read in the shown code; the slider value is converted by the (50 -
        /// value / 2) formula in the headphone setters instead.
        /// </summary>
        private double headphoneStep = 1.612903;
        /// <summary>
        /// 38 is also the value the upgrade reset restores. Through 50 - 38 / 2 it puts 31 in the
        /// attenuation byte.
        /// </summary>
        private int headphone_DS1882_L = 38;
        private int headphone_DS1882_R = 38;

        /// <summary>
        /// When true, control byte 0xC0 is used for both headphone channels; when false, 0x80.
        /// </summary>
        private bool headphoneDS1882mute = false;

        /// <summary>
        /// Mirrors byte 0x19 of the command buffer and the lineoutmute setting.
        /// </summary>
        private bool isLineOutmute = false;

        /// <summary>
        /// Headphone port number 0, 1 or 2 and its label "Auto", "Back" or "Front". The
        /// SetHeadphone setter keeps the two in step.
        /// </summary>
        private int setHeadphoneControl = 0;
        private string strHeadphone = "Auto";

        /// <summary>
        /// Mic port number and label, coded like the headphone port. The number is also kept in the
        /// low two bits of MicSelect.
        /// </summary>
        private int setMicDS1882Control = 0;
        private string strMic = "Auto";

        /// <summary>
        /// Index into a flat list of 24 entries: bit-depth group * 8 + rate position. 16, 24 and 32
        /// bit start at 0, 8 and 16. Rates 44100..384000 take positions 0..7, so 24-bit 96000 is 8
        /// + 3 = 11.
        /// </summary>
        private int sampleRateIndex;
        /// <summary>
        /// True while the chosen rate is 352800 or 384000, where the microphone is shown as
        /// unavailable.
        /// </summary>
        private bool isMicOverSampleRate = false;

        private bool isWindows7 = false;
        private bool isWindows81 = false;

        /// <summary>
        /// Latest peak values pushed by the core model's peak events, one per channel. They feed
        /// only the meters.
        /// </summary>
        private int show_Speaker_L_Peak_Meter = 0;
        private int show_Speaker_R_Peak_Meter = 0;

        private int show_SPDIF_L_Peak_Meter = 0;
        private int show_SPDIF_R_Peak_Meter = 0;

        private int show_LINE_L_Peak_Meter = 0;
        private int show_LINE_R_Peak_Meter = 0;

        private int show_MIC_Peak_Meter = 0;

        /// <summary>
        /// Surround on/off and its "ON"/"OFF" label, which the IsNahimicSurround setter changes
        /// together.
        /// </summary>
        private bool isNahimicSurround = false;
        private string _nahimicSurroundOnOff = "OFF";
        private bool isSetNahimicSurround = false;

        /// <summary>
        /// Radio flags for the six reverb modes. Each mode setter sets its own flag and clears the
        /// other five, so at most one is true after a mode is chosen.
        /// </summary>
        private bool isnahimicReverbStudio = false;
        private bool isnahimicReverbLive = false;
        private bool isnahimicReverbTheater = false;
        private bool isnahimicReverbCave = false;
        private bool isnahimicReverbChurch = false;
        private bool isnahimicReverbStadium = false;

        /// <summary>
        /// Last reverb mode number passed to the APO. The NahimicReverbFilter getter reads the APO,
        /// not this field.
        /// </summary>
        private int nahimicReverbFilter = 0;
        private bool isNahimicReverb = false;
        private string _nahimicReverbOnOff = "OFF";
        private bool isSetNahimicReverb = false;

        /// <summary>
        /// Radio flags for the three compressor modes, kept exclusive the same way as the reverb
        /// flags.
        /// </summary>
        private bool isnahimicCompressorSOFTER = false;
        private bool isnahimicCompressorBALANCED = false;
        private bool isnahimicCompressorLOUDER = false;

        /// <summary>
        /// Compressor mode number. Unlike the reverb mode, its getter returns this field. The
        /// constructor seeds it from SmartVolumeLoudness.
        /// </summary>
        private int nahimicCompressorFilter = 0;
        private bool isNahimicCompressor = false;
        private string _nahimicCompressorOnOff = "OFF";
        private bool isSetNahimicCompressor = false;

        /// <summary>
        /// Last value given to the IsNahimicVolume setter. The getter reads the APO state instead.
        /// </summary>
        private bool isNahimicVolume = false;
        private bool isSetNahimicVolume = false;

        /// <summary>
        /// Stabiliser level and its label. The label shows "OFF" while the stabiliser is off, and
        /// the level followed by " %" otherwise.
        /// </summary>
        private int nahimicVolumeLevel = 0;
        private string nahimicVolumeLevelString = "0 %";

        /// <summary>
        /// Noise reduction on/off, level and label, handled like the stabiliser group above.
        /// </summary>
        private bool isNahimicNoise = false;
        private int nahimicNoiseLevel = 0;
        private string nahimicNoiseLevelString = "0 %";
        private bool isSetNahimicNoise = false;

        /// <summary>
        /// Effect on/off states saved when the render or capture group is switched off. They are
        /// put back when the group is switched on again.
        /// </summary>
        private bool _surround = false;
        private bool _reverb = false;
        private bool _compressor = false;
        private bool _volume = false;
        private bool _noise = false;

        /// <summary>
        /// Group switches for the render and capture effects. Both start on.
        /// </summary>
        private bool isNahimicRender = true;
        private bool isNahimicCapture = true;

        /// <summary>
        /// Equaliser states and gains. The start values 50, 33 and 33 are the same ones that the
        /// upgrade reset and AudioFirstRun apply.
        /// </summary>
        private bool isnahimicbassBoostState = false;
        private int nahimicbassBoostGain = 50;
        private bool isnahimicvoiceClarityState = false;
        private int nahimicVoiceClarityGain = 33;
        private bool isnahimicTrebleBoostState = false;
        private int nahimictrebleBoostGain = 33;
        #endregion

        #region Construct
        /// <summary>
        /// The order matters here. The sample-rate list is built first. Device selection and masks
        /// are read from the core model, then events are hooked. Saved settings are pushed to the
        /// card through setters, which send USB commands and save. The Nahimic state is read back
        /// next. AudioFirstRun goes last so its first-run defaults win over everything before it.
        /// </summary>
        public SoundDeviceVM()
        {
            // Logging is set up first, so trace lines written by later setters, such as the
            // headphone ones, reach the file.
            if (Library.Properties.Settings.Default.LogEnable)
            {
                String _loggingInfoOutputFile;

                // DataPath may hold environment variables. They are expanded before the folder is
                // checked.
                _loggingInfoOutputFile = Library.Properties.Settings.Default.DataPath;
                _loggingInfoOutputFile = System.Environment.ExpandEnvironmentVariables(_loggingInfoOutputFile);
                // The folder is created when missing, so File.CreateText below does not fail for
                // lack of a directory.
                if (!Directory.Exists(_loggingInfoOutputFile))
                {
                    Directory.CreateDirectory(_loggingInfoOutputFile);
                }
                // The file name is appended with no separator. The expanded DataPath therefore has
                // to end with one for the log to land inside that folder.
                _loggingInfoOutputFile += Library.Properties.Settings.Default.LogFile;

                // The log name adds month, day, hour and minute, two digits each, for example
                // March 7, 09:05 gives "03070905.txt".
                _loggingInfoOutputFile = _loggingInfoOutputFile + System.DateTime.Now.ToString("MMddHHmm") + ".txt";

                // File.CreateText replaces any file of the same name. Two starts within the same
                // minute produce the same log name, and the later start overwrites the earlier
                // log.
                TextWriterTraceListener myListener = new TextWriterTraceListener(File.CreateText(_loggingInfoOutputFile));
                Trace.Listeners.Add(myListener);
                // With AutoFlush on, each trace line reaches the file without an explicit Flush
                // call.
                Trace.AutoFlush = true;
            }

            // Done before anything else touches the effect model, so the page can show the
            // not-ready state from the start.
            if (!nahimicAPOeffect.NahimicSDKStatus)
                IsNahimicSDKNotReady = true;
            else
                IsNahimicSDKNotReady = false;

            // Must run before SampleRateIndex is used, because it fills SampleRateUpdateItems for
            // the running Windows version.
            initialSampleRate();

            // Speaker, SPDIF
            isSpeakerChecked = myCoreAudio.IsDefRenderSpeaker;
            // Setting the fields directly skips the setters, so no mutual exclusion runs and no
            // notification fires. The model's flags are taken exactly as reported.
            isSPDIFChecked = myCoreAudio.IsDefRenderSPDIF;
            // MIC, LINE_IN
            isLineInChecked = myCoreAudio.IsDefCaptureLine;
            isMicrophoneChecked = myCoreAudio.IsDefCaptureMIC;

            // Speaker, SPDIF
            if (IsSpeakerChecked)
            {
                // Speaker default gives render flag on and no mask. Neither default gives flag on
                // with the mask raised. Otherwise SPDIF is default and the flag is off. Reading
                // IsSpeakerChecked in the test also raises the render flag through its getter.
                IsDefRenderDeviceChecked = true;
                IsSpeakerMask = false;
            }
            else if ((!IsSpeakerChecked) && (!IsSPDIFChecked))
            {
                IsDefRenderDeviceChecked = true;
                IsSpeakerMask = true;
            }
            else
            {
                IsDefRenderDeviceChecked = false;
                IsSpeakerMask = false;
            }
            // MIC, LINE_IN
            if (IsMicrophoneChecked)
            {
                // Capture uses the same table. Microphone default gives flag on and no mask,
                // neither gives flag on with the mask, and line-in gives flag off.
                IsDefCaptureDeviceChecked = true;
                IsMICMask = false;
            }
            else if ((!IsLineInChecked) && (!IsMicrophoneChecked))
            {
                IsDefCaptureDeviceChecked = true;
                IsMICMask = true;
            }
            else
            {
                IsDefCaptureDeviceChecked = false;
                IsMICMask = false;
            }

            // Each volume and mute handler feeds the event value into the matching property
            // setter, which writes the model and raises the notification for the view.
            myCoreAudio.SpeakerMuted += MyCoreAudio_SpeakerMuted;
            myCoreAudio.SpeakerVolume_L_Changed += MyCoreAudio_SpeakerVolume_L_Changed;
            myCoreAudio.SpeakerVolume_R_Changed += MyCoreAudio_SpeakerVolume_R_Changed;

            myCoreAudio.SPDIFMuted += MyCoreAudio_SPDIFMuted;
            myCoreAudio.SPDIFVolume_L_Changed += MyCoreAudio_SPDIFVolume_L_Changed;
            myCoreAudio.SPDIFVolume_R_Changed += MyCoreAudio_SPDIFVolume_R_Changed;

            myCoreAudio.MICVolumeChanged += MyCoreAudio_MICVolumeChanged;
            myCoreAudio.MICMuted += MyCoreAudio_MICMuted;
            myCoreAudio.LINEVolumeChanged += MyCoreAudio_LINEVolumeChanged;
            myCoreAudio.LineMuted += MyCoreAudio_LINEMuted;
            myCoreAudio.LINEVolume_L_Changed += MyCoreAudio_LINEVolume_L_Changed;
            myCoreAudio.LINEVolume_R_Changed += MyCoreAudio_LINEVolume_R_Changed;



            // Peak events only update the meter properties and never write back to the model.
            myCoreAudio.Speaker_L_PeakChanged += MyCoreAudio_Speaker_L_PeakChanged;
            myCoreAudio.Speaker_R_PeakChanged += MyCoreAudio_Speaker_R_PeakChanged;
            myCoreAudio.Spdif_L_PeakChanged += MyCoreAudio_Spdif_L_PeakChanged;
            myCoreAudio.Spdif_R_PeakChanged += MyCoreAudio_Spdif_R_PeakChanged;
            myCoreAudio.Linein_L_PeakChanged += MyCoreAudio_LINE_L_PeakChanged;
            myCoreAudio.Linein_R_PeakChanged += MyCoreAudio_LINE_R_PeakChanged;
            myCoreAudio.MIC_PeakChanged += MyCoreAudio_MICPeakChanged;

            // Hooked after the selection flags and masks have their first values, which the
            // handler later recomputes from the model.
            myCoreAudio.AudioDefaultDeviceChange += MyCoreAudio_DefRenderDeviceChange;

            // Speaker Command
            CmdSetSpeaker = new RelayCommand(click_Speaker);
            // SPDIF Command
            CmdSetSPDIF = new RelayCommand(click_SPDIF);
            // Mic Command
            CmdSetMic = new RelayCommand(click_MIC);
            // Line-in Command
            CmdSetLineIn = new RelayCommand(click_LineIn);
            // SoundDevice_Loaded Command
            CmdSoundDevice_Loaded = new RelayCommand(SoundDevice_Loaded);
            // HeadPhone Switch Command
            CmdHeadPhoneSwitchUp = new RelayCommand(headphoneswitchup);
            CmdHeadPhoneSwitchDown = new RelayCommand(headphoneswitchdown);
            // record headphone setting
            switch (Library.Properties.Settings.Default.headphoneselect)
            {
                // Replaying the saved port through SetHeadphone sends the matching 0x1A byte to
                // the card and saves again. A saved value outside 0..2 matches no case, so no
                // command is sent and the port stays 0.
                case 0:
                    SetHeadphone = 0;
                    break;
                case 1:
                    SetHeadphone = 1;
                    break;
                case 2:
                    SetHeadphone = 2;
                    break;
            }
            // MIC Switch Command
            CmdMicSwitchUp = new RelayCommand(micswitchup);
            CmdMicSwitchDown = new RelayCommand(micswitchdown);
            // record mic setting
            switch (Library.Properties.Settings.Default.MicSelect & 0x03) //0b00000011
            {
                // The low two bits of MicSelect hold the mic port. For example, 0x21 & 0x03 is 1,
                // which gives "Back". A value of 3 matches no case and sends nothing.
                case 0:
                    SetMicDS1882Control = 0;
                    break;
                case 1:
                    SetMicDS1882Control = 1;
                    break;
                case 2:
                    SetMicDS1882Control = 2;
                    break;
            }
            // record mic boost gain
            switch (Library.Properties.Settings.Default.MicSelect & 0xf0) //0b11110000
            {
                // The high nibble holds the boost: 0x21 & 0xF0 is 0x20, which gives boost 2. The
                // port is replayed first and MICBoost keeps the low nibble when saving, so both
                // halves survive the two saves.
                case 0x00:
                    MICBoost = 0;
                    break;
                case 0x10:
                    MICBoost = 1;
                    break;
                case 0x20:
                    MICBoost = 2;
                    break;
                case 0x30:
                    MICBoost = 3;
                    break;
            }
            // Setting L first with the link on also drives R to the same value. Setting R
            // afterwards only sends a command if the saved right value differs.
            Headphone_DS1882_L = Library.Properties.Settings.Default.headphone_L;
            Headphone_DS1882_R = Library.Properties.Settings.Default.headphone_R;

            // The display copies are set from the fields after both setters ran. They are filled
            // even when the setters skipped a level equal to the field's start value.
            Headphone1882SettingStringL = Headphone_DS1882_L;
            Headphone1882SettingStringR = Headphone_DS1882_R;
            
            // initial sound samplerate setting
            sampleRateIndex = Library.Properties.Settings.Default.defaultBitSample;
            // When the model reports a bit depth of 0, the saved index stands. Otherwise the index
            // is rebuilt from the running format, so the device's current state takes the place of
            // the saved choice.
            if (myCoreAudio.SetSampleBit != 0)
            {
                // Bit depth picks the group base (0, 8 or 16). The rate switch below adds the
                // position, for example 32-bit 176400 gives 16 + 4 = 20. An unlisted rate leaves
                // only the base.
                switch (myCoreAudio.SetSampleBit)
                {
                    case 16:
                        sampleRateIndex = 0;
                        break;
                    case 24:
                        sampleRateIndex = 8;
                        break;
                    case 32:
                        sampleRateIndex = 16;
                        break;
                }

                // Adds the rate's position within its 8-entry group. For example, 24-bit 48000 is
                // 8 + 1 = 9.
                switch (myCoreAudio.SetSampleRateDLL)
                {
                    case 44100:
                        sampleRateIndex = sampleRateIndex + 0;
                        break;
                    case 48000:
                        sampleRateIndex = sampleRateIndex + 1;
                        break;
                    case 88200:
                        sampleRateIndex = sampleRateIndex + 2;
                        break;
                    case 96000:
                        sampleRateIndex = sampleRateIndex + 3;
                        break;
                    case 176400:
                        sampleRateIndex = sampleRateIndex + 4;
                        break;
                    case 192000:
                        sampleRateIndex = sampleRateIndex + 5;
                        break;
                    case 352800:
                        sampleRateIndex = sampleRateIndex + 6;
                        break;
                    case 384000:
                        sampleRateIndex = sampleRateIndex + 7;
                        break;
                }
                // The Windows 8.1 list leaves rates out, so there the index is the place of the
                // running format's entry, or -1 when the list lacks it.
                if (myCoreAudio.IsWindows81 == true)
                {
                    // The text is built the way the list entries are written. For example, "24Bit,
                    // 88200" is position 8 in the Windows 8.1 list.
                    sampleRateIndex = SampleRateUpdateItems.IndexOf(myCoreAudio.SetSampleBit + "Bit, " + myCoreAudio.SetSampleRateDLL);
                }
            }
            // The defaults differ by OS: 7 on Windows 7 and 8.1, 9 elsewhere. Only the Windows 7
            // branch goes through the property, so only that branch writes to the device and
            // saves.
            if (sampleRateIndex == -1)
            {
                if (myCoreAudio.IsWindows7 == true)
                {
                    SampleRateIndex = 7;
                }
                else if (myCoreAudio.IsWindows81 == true)
                {
                    sampleRateIndex = 7;
                }
                else
                {
                    sampleRateIndex = 9;
                }
            }
            else
            {
                // On Windows 7 the saved index is written back through the property. This pushes
                // the saved format to the core model again.
                if (myCoreAudio.IsWindows7 == true)
                {
                    SampleRateIndex = Library.Properties.Settings.Default.defaultBitSample;
                }
            }
            // Indices 6, 7, 14, 15, 22 and 23 are the 352800 and 384000 rates. They exist only in
            // the list for later Windows versions, and they flag the microphone as unavailable.
            if ((!myCoreAudio.IsWindows7) && (!myCoreAudio.IsWindows81))
            {
                if ((sampleRateIndex == 6) || (sampleRateIndex == 14) || (sampleRateIndex == 22) || (sampleRateIndex == 7) || (sampleRateIndex == 15) || (sampleRateIndex == 23))
                {
                    IsMicOverSampleRate = true;
                }
            }

            // The setter only sends when the value changes, so a saved mute of false against the
            // default of false sends nothing.
            HeadphoneDS1882mute = Library.Properties.Settings.Default.headphonemute;
            // The field is set directly, so no line-out command is sent at start-up.
            isLineOutmute = Library.Properties.Settings.Default.lineoutmute;

            // Seeds the change-detection fields used by the L/R setters. Without them, the first
            // equal value from the model would be written back.
            _speakerVolume_L = myCoreAudio.SpeakerVolume_L;
            _speakerVolume_R = myCoreAudio.SpeakerVolume_R;

            // NUA Nahimic Default Command
            CmdNahimicSurroundBtn = new RelayCommand(nahimicSurroundBtn);
            CmdNahimicReverbBtn = new RelayCommand(nahimicReverbBtn);
            CmdNahimicCompressorBtn = new RelayCommand(nahimicCompressorBtn);
            CmdNahimicVolumeBtn = new RelayCommand(nahimicVolumeBtn);
            CmdNahimicNoiseBtn = new RelayCommand(nahimicNoiseBtn);

            // Both effect groups are switched on globally at start-up. OnPowerModeChanged turns
            // them off again on suspend.
            nahimicAPOeffect.RenderGlobalState = true;
            nahimicAPOeffect.CaptureGlobalState = true;

            // Nahimic Surround
            if (nahimicAPOeffect.SurroundState || nahimicAPOeffect.ReverbState || nahimicAPOeffect.SmartVolumeState)
                isNahimicRender = true;

            // The field is set and notified directly instead of through IsNahimicSurround, so the
            // APO's surround state is not written back to itself.
            if (nahimicAPOeffect.SurroundState)
            {
                NahimicSurroundOnOff = "ON";
                isNahimicSurround = true;
                OnPropertyChanged("IsNahimicSurround");
            }
            else
            {
                NahimicSurroundOnOff = "OFF";
            }
            // Nahimic Reverb
            if (nahimicAPOeffect.ReverbState)
            {
                // Reverb is kept in the field. When the view later reads IsNahimicReverb, its
                // getter replaces "ON" with the mode name from the APO, such as "STUDIO".
                NahimicReverbOnOff = "ON";
                isNahimicReverb = true;
                OnPropertyChanged("NahimicReverbOnOff");
            }
            else
            {
                NahimicReverbOnOff = "OFF";
            }
            // Nahimic Compressor
            nahimicCompressorFilter = (int)nahimicAPOeffect.SmartVolumeLoudness;
            if (nahimicAPOeffect.SmartVolumeState)
            {
                // These notifications lead a bound view to read IsNahimicCompressor, whose getter
                // checks the matching mode radio and sets the label from nahimicCompressorFilter.
                isNahimicCompressor = true;
                OnPropertyChanged("IsNahimicCompressor");
                OnPropertyChanged("IsnahimicCompressorSOFTER");
                OnPropertyChanged("IsnahimicCompressorBALANCED");
                OnPropertyChanged("IsnahimicCompressorLOUDER");
            }
            // Nahimic Volume
            IsNahimicVolume = nahimicAPOeffect.VolumeStabilizerState;
            nahimicVolumeLevel = (int)nahimicAPOeffect.VolumeStabilizerLevel;
            NahimicVolumeLevelString = nahimicVolumeLevel.ToString() + " %";

            OnPropertyChanged("NahimicVolumeLevel");

            // A disabled stabiliser shows "OFF" instead of its stored percentage.
            if (IsNahimicVolume == false)
            {
                NahimicVolumeLevelString = "OFF";
            }
            // Nahimic Noise
            IsNahimicNoise = nahimicAPOeffect.NoiseReductionState;
            nahimicNoiseLevel = (int)nahimicAPOeffect.NoiseReductionLevel;
            NahimicNoiseLevelString = nahimicNoiseLevel.ToString() + " %";
            OnPropertyChanged("NahimicNoiseLevel");

            if (IsNahimicNoise == false)
            {
                NahimicNoiseLevelString = "OFF";
            }

            // After a software upgrade, the equaliser and card settings go back to defaults. The
            // card-related ones use setters, so they are also sent to the device and saved. The EQ
            // values are only set in fields here.
            if (Library.Properties.Settings.Default.IsUpgradeRequired == true)
            {
                // Software upgrade, reset to defaults
                isnahimicbassBoostState = false;
                isnahimicvoiceClarityState = false;
                isnahimicTrebleBoostState = false;
                nahimicbassBoostGain = 50;
                nahimicVoiceClarityGain = 33;
                nahimictrebleBoostGain = 33;
                // These go through the setters, so each changed value is sent to the card and
                // saved. A channel already at 38 is skipped by the setter's change check.
                Headphone_DS1882_L = 38;
                Headphone_DS1882_R = 38;
                // The mute setter also skips an unchanged value, so false only sends a command
                // when the saved mute was true.
                HeadphoneDS1882mute = false;
                // SetHeadphone, SetMicDS1882Control and MICBoost have no change check, so they
                // send and save even when already 0. IsLineOutmute sends only when the saved mute
                // was on.
                SetHeadphone = 0;
                SetMicDS1882Control = 0;
                IsLineOutmute = false;
                MICBoost = 0;
            }
            else
            {
                // Nahimic music equalizer state
                isnahimicbassBoostState = nahimicAPOeffect.BassBoostState;
                isnahimicvoiceClarityState = nahimicAPOeffect.VoiceClarityState;
                isnahimicTrebleBoostState = nahimicAPOeffect.TrebleBoostState;

                nahimicbassBoostGain = (int)nahimicAPOeffect.BassBoostGain;
                nahimicVoiceClarityGain = (int)nahimicAPOeffect.VoiceClarityGain;
                nahimictrebleBoostGain = (int)nahimicAPOeffect.TrebleBoostGain;
            }

            // Raised after either branch, so bindings reread the equaliser fields that were set
            // without their setters.
            OnPropertyChanged("IsNahimicbassBoostState");
            OnPropertyChanged("IsNahimicvoiceClarityState");
            OnPropertyChanged("IsNahimicTrebleBoostState");
            OnPropertyChanged("NahimicbassBoostGain");
            OnPropertyChanged("NahimicVoiceClarityGain");
            OnPropertyChanged("NahimictrebleBoostGain");

            OnPropertyChanged("NahimicBassBoostOnOff");
            OnPropertyChanged("NahimicVoiceClarityOnOff");
            OnPropertyChanged("NahimictrebleBoostOnOff");

            // Runs last, so its first-run values replace the ones loaded above and its setters
            // find the sample-rate list already built.
            AudioFirstRun();
        }

        /// <summary>
        /// Runs once per installation. It applies first-run defaults through their setters, so they
        /// reach the hardware and APO, then clears the NUA_First_Audio flag and saves.
        /// </summary>
        void AudioFirstRun()
        {
            // Check is first run.
            _isAudioFirst = Library.Properties.Settings.Default.NUA_First_Audio;
            // The local copy is cleared before any setter runs, then stored once the defaults have
            // been applied.
            if (_isAudioFirst == true)
            {
                _isAudioFirst = false;
                // Setting of first run.
                MICVolume = 50;
                // Both capture effects are switched off in the APO, and their labels become "OFF".
                IsNahimicVolume = false;
                IsNahimicNoise = false;
                // The gain setters write the default gains straight to the APO. The equaliser
                // on/off states are left as they are.
                NahimicBassBoostGain = 50;
                NahimicTrebleBoostGain = 33;
                NahimicVoiceClarityGain = 33;
                // Index 9 is 24-bit 48000 (8 + 1).
                SampleRateIndex = 9;
                // Store first run.
                Library.Properties.Settings.Default.NUA_First_Audio = _isAudioFirst;
                Library.Properties.Settings.Default.Save();
            }
        }
        #endregion

        /// <summary>
        /// Always notifies, even when the value is unchanged.
        /// </summary>
        public bool IsNahimicSDKNotReady
        {
            get { return isNahimicSDKNotReady; }
            set
            {
                isNahimicSDKNotReady = value;
                OnPropertyChanged("IsNahimicSDKNotReady");
            }
        }
        /// <summary>
        /// Notifies only on a real change.
        /// </summary>
        public bool IsSoundDeviceVisible
        {
            get
            {
                return isSoundDeviceVisible;
            }
            set
            {
                if (isSoundDeviceVisible != value)
                {
                    isSoundDeviceVisible = value;
                    OnPropertyChanged("IsSoundDeviceVisible");
                }
            }
        }

        /// <summary>
        /// Bound to the page's Loaded event. Its handler does no work.
        /// </summary>
        public ICommand CmdSoundDevice_Loaded { get; set; }
        /// <summary>
        /// Does nothing: the myCoreAudio field has already created AudioCoreModel.Instance.
        /// </summary>
        private void SoundDevice_Loaded(object obj)
        {
        }

        /// <summary>
        /// Get-only auto-property, which C# allows to be assigned only in the constructor.
        /// </summary>
        public ICommand CmdSetSpeaker { get; }
        /// <summary>
        /// The property is set before and after the model call, because the model change can raise
        /// AudioDefaultDeviceChange, which rewrites isSpeakerChecked from the model.
        /// </summary>
        private void click_Speaker(object obj)
        {
            // When the speaker was not selected, this first set flips SPDIF off and clears the
            // render mask through the speaker setter.
            IsSpeakerChecked = true;

            // The render flag is raised before the model is told, so the view already shows
            // speaker mode while the default device changes.
            IsDefRenderDeviceChecked = true;
            myCoreAudio.IsDefRenderSpeaker = true;
            IsSpeakerChecked = true;
        }

        public ICommand CmdSetSPDIF { get; private set; }
        /// <summary>
        /// Mirror of click_Speaker for SPDIF. The property setter clears the speaker flag, and the
        /// render flag ends false.
        /// </summary>
        private void click_SPDIF(object obj)
        {
            IsSPDIFChecked = true;

            IsDefRenderDeviceChecked = false;
            myCoreAudio.IsDefRenderSPDIF = true;
            IsSPDIFChecked = true;
        }

        public ICommand CmdSetMic { get; private set; }
        /// <summary>
        /// The microphone setter also clears line-in and raises the capture flag, so the model call
        /// is the only extra step.
        /// </summary>
        private void click_MIC(object obj)
        {
            IsMicrophoneChecked = true;

            myCoreAudio.IsDefCaptureMIC = true;
            IsMicrophoneChecked = true;
        }

        public ICommand CmdSetLineIn { get; private set; }
        /// <summary>
        /// Line-in mirror. The setter clears the microphone flag and lowers the capture flag before
        /// the model switches the default device.
        /// </summary>
        private void click_LineIn(object obj)
        {
            IsLineInChecked = true;

            myCoreAudio.IsDefCaptureLine = true;
            IsLineInChecked = true;
        }

        /// <summary>
        /// Always notifies, because getters such as IsSpeakerChecked rewrite it while bindings read
        /// them.
        /// </summary>
        public bool IsDefRenderDeviceChecked
        {
            get { return isDefRenderDeviceChecked; }

            set
            {
                isDefRenderDeviceChecked = value;
                OnPropertyChanged("IsDefRenderDeviceChecked");
            }
        }

        /// <summary>
        /// Capture counterpart: true for the microphone or when no capture endpoint is selected,
        /// and false for line-in.
        /// </summary>
        public bool IsDefCaptureDeviceChecked
        {
            get { return isDefCaptureDeviceChecked; }

            set
            {
                isDefCaptureDeviceChecked = value;
                OnPropertyChanged("IsDefCaptureDeviceChecked");
            }
        }

        /// <summary>
        /// Raised when Windows changes a default device. All four selection flags are re-read from
        /// the model, then the flags, volumes, masks and the ASIO/DSD state are updated.
        /// </summary>
        private void MyCoreAudio_DefRenderDeviceChange(object sender, AudioCoreModel.AudioDefaultDeviceChangedArgs e)
        {
            // The fields are written directly, so the paired setters do not force opposite values.
            // The model's four flags are taken as reported.
            isSpeakerChecked = myCoreAudio.IsDefRenderSpeaker;
            isSPDIFChecked = myCoreAudio.IsDefRenderSPDIF;
            isMicrophoneChecked = myCoreAudio.IsDefCaptureMIC;
            isLineInChecked = myCoreAudio.IsDefCaptureLine;

            // These notifications make bindings call the getters, whose side effects also adjust
            // IsDefRenderDeviceChecked.
            OnPropertyChanged("IsSpeakerChecked");
            OnPropertyChanged("IsSPDIFChecked");
            OnPropertyChanged("IsMicrophoneChecked");
            OnPropertyChanged("IsLineInChecked");

            // Volumes are re-announced only for the endpoint that is now default, so the sliders
            // pick up that device's levels.
            if (isSpeakerChecked)
            {
                IsDefRenderDeviceChecked = true;
                // Only non-zero volumes are re-announced to the view.
                if (SpeakerVolume_L != 0)
                {
                    OnPropertyChanged("SpeakerVolume_L");
                }
                if (SpeakerVolume_R != 0)
                {
                    OnPropertyChanged("SpeakerVolume_R");
                }
            }
            else if ((!IsSpeakerChecked) && (!IsSPDIFChecked))
            {
                IsDefRenderDeviceChecked = true;
            }
            else if (IsSPDIFChecked)
            {
                // In the SPDIF branch, both SPDIF volumes are announced whatever their values,
                // unlike the speaker branch, which skips zeros.
                IsDefRenderDeviceChecked = false;

                OnPropertyChanged("SPDIFVolume_L");

                OnPropertyChanged("SPDIFVolume_R");
            }

            // The capture side follows the same three cases. Only the microphone volume is
            // re-announced for the microphone.
            if (isMicrophoneChecked)
            {
                IsDefCaptureDeviceChecked = true;
                OnPropertyChanged("MICVolume");
            }
            else if ((!IsLineInChecked) && (!IsMicrophoneChecked))
            {
                IsDefCaptureDeviceChecked = true;
            }
            else if (IsLineInChecked)
            {
                IsDefCaptureDeviceChecked = false;
             
                OnPropertyChanged("LINEVolume_L");

                OnPropertyChanged("LINEVolume_R");
            }

            // The enable getters read the model on every call and have no notifications of their
            // own, so they are raised here.
            OnPropertyChanged("IsAudioDeviceSpeakerEnable");
            OnPropertyChanged("IsAudioDeviceSpdifEnable");
            OnPropertyChanged("IsAudioDeviceMicEnable");
            OnPropertyChanged("IsAudioDeviceLineEnable");

            // Masks depend on whether the endpoints are present, not on which one is default. With
            // neither render endpoint present, the render mask is raised.
            if ((!IsAudioDeviceSpeakerEnable) && (!IsAudioDeviceSpdifEnable))
            {
                IsDefRenderDeviceChecked = true;
                IsSpeakerMask = true;
            }
            else
            {
                IsSpeakerMask = false;
            }

            if ((!IsAudioDeviceMicEnable) && (!IsAudioDeviceLineEnable))
            {
                IsDefCaptureDeviceChecked = true;
                IsMICMask = true;
            }
            else
            {
                IsMICMask = false;
            }

            // All four endpoints missing is read as the card being held by ASIO. Any non-zero ASIO
            // flag then switches on DSD mode.
            if ((!IsAudioDeviceSpeakerEnable) && (!IsAudioDeviceSpdifEnable) && (!IsAudioDeviceMicEnable) && (!IsAudioDeviceLineEnable))
            {
                // GetASIO fills usbLibinfoASIO, which is why the flags are read right after the
                // call.
                usbLib.GetASIO();
                if (usbLib.usbLibinfoASIO.flags != 0)
                    IsASIO_DSDmode = true;
                else
                    IsASIO_DSDmode = false;
            }
            else
                IsASIO_DSDmode = false;
        }

        public bool IsSpeakerChecked
        {
            // The getter also forces IsDefRenderDeviceChecked to true, so a binding read alone can
            // change that flag.
            get
            {
                if (isSpeakerChecked)
                {
                    IsDefRenderDeviceChecked = true;
                }

                return isSpeakerChecked;
            }
            // Speaker and SPDIF stay mutually exclusive. Both change notifications are raised even
            // when the value is unchanged.
            set
            {
                // Setting the same value only re-notifies. Setting false clears the speaker and
                // selects SPDIF without touching the render flag or the mask.
                if (isSpeakerChecked != value)
                {
                    isSpeakerChecked = value;
                    isSPDIFChecked = !value;

                    if (isSpeakerChecked)
                    {
                        IsDefRenderDeviceChecked = true;
                        IsSpeakerMask = false;
                    }
                }
                OnPropertyChanged("IsSpeakerChecked");
                OnPropertyChanged("IsSPDIFChecked");
            }
        }

        public bool IsSPDIFChecked
        {
            // Reading this with SPDIF selected sets IsDefRenderDeviceChecked to false.
            get
            {
                if (isSPDIFChecked)
                {
                    IsDefRenderDeviceChecked = false;
                }

                return isSPDIFChecked;
            }
            set
            {
                // Unlike the speaker setter, this notifies only on a change. Selecting SPDIF
                // lowers the render flag but leaves the mask alone.
                if (isSPDIFChecked != value)
                {
                    isSPDIFChecked = value;
                    OnPropertyChanged("IsSPDIFChecked");

                    isSpeakerChecked = !value;
                    OnPropertyChanged("IsSpeakerChecked");

                    if (isSPDIFChecked)
                    {
                        IsDefRenderDeviceChecked = false;
                    }
                }
            }
        }

        public bool IsMicrophoneChecked
        {
            get
            {
                return isMicrophoneChecked;
            }
            // Microphone and line-in are mutually exclusive. The capture flag follows the
            // microphone: true when it is selected, false when line-in is.
            set
            {
                // No change check: each write notifies both flags and rewrites the capture flag,
                // even when the value repeats.
                isMicrophoneChecked = value;
                OnPropertyChanged("IsMicrophoneChecked");

                isLineInChecked = !value;
                OnPropertyChanged("IsLineInChecked");
                if (value)
                {
                    IsDefCaptureDeviceChecked = true;
                }
                else
                {
                    IsDefCaptureDeviceChecked = false;
                }
                
            }
        }
        public bool IsLineInChecked
        {
            get
            {
                return isLineInChecked;
            }
            set
            {
                // Mirror of the microphone setter. Line-in true lowers the capture flag; false
                // raises it and selects the microphone.
                isLineInChecked = value;
                OnPropertyChanged("IsLineInChecked");

                isMicrophoneChecked = !value;
                OnPropertyChanged("IsMicrophoneChecked");

                if (value)
                {
                    IsDefCaptureDeviceChecked = false;
                }
                else
                {
                    IsDefCaptureDeviceChecked = true;
                }
            }
        }


        /// <summary>
        /// Endpoint presence is read from the model on each call. These four getters drive the
        /// masks and the ASIO check in the default-device handler.
        /// </summary>
        public bool IsAudioDeviceSpeakerEnable
        {
            get { return myCoreAudio.IsSpeakerEnable; }
        }

        public bool IsAudioDeviceSpdifEnable
        {
            get { return myCoreAudio.IsSpdifEnable; }
        }

        public bool IsAudioDeviceMicEnable
        {
            get { return myCoreAudio.IsMicEnable; }
        }

        public bool IsAudioDeviceLineEnable
        {
            get { return myCoreAudio.IsLineEnable; }
        }
        /// <summary>
        /// Notifies only on a real change, so repeated default-device events do not refresh the
        /// view.
        /// </summary>
        public bool IsASIO_DSDmode
        {
            get { return isASIO_DSDmode; }
            set
            {
                if (isASIO_DSDmode != value)
                {
                    isASIO_DSDmode = value;
                    OnPropertyChanged("IsASIO_DSDmode");
                }
            }
        }
        /// <summary>
        /// The mask setters always notify, even for an unchanged value.
        /// </summary>
        public bool IsSpeakerMask
        {
            get { return isSpeakerMask; }
            set
            {
                isSpeakerMask = value;
                OnPropertyChanged("IsSpeakerMask");
            }
        }

        public bool IsMICMask
        {
            get { return isMICMask; }
            set
            {
                isMICMask = value;
                OnPropertyChanged("IsMICMask");
            }
        }


        /// <summary>
        /// Any volume change through this property also unmutes the speaker.
        /// </summary>
        public int SpeakerVolume
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.SpeakerVolume;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    // The model is written before unmuting. The unmute goes through
                    // IsSpeakerMuted, so the model receives both changes.
                    myCoreAudio.SpeakerVolume = value;
                    OnPropertyChanged("SpeakerVolume");
                    IsSpeakerMuted = false;
                    OnPropertyChanged("IsSpeakerMuted");
                }
            }
        }
        private void MyCoreAudio_SpeakerVolumeChanged(object sender, AudioCoreModel.SpeakerVolumeArgs e)
        {
            SpeakerVolume = e.Volume;
        }
        /// <summary>
        /// The model's mute state passes through the setter, which writes it back to the model and
        /// notifies.
        /// </summary>
        private void MyCoreAudio_SpeakerMuted(object sender, AudioCoreModel.SpeakerMutedArgs e)
        {
            IsSpeakerMuted = e.Muted;
        }

        /// <summary>
        /// Device-side changes pass through the setter. Because _speakerVolume_L already matches
        /// after a local change, the echo does not write to the model again.
        /// </summary>
        private void MyCoreAudio_SpeakerVolume_L_Changed(object sender, AudioCoreModel.SpeakerVolume_L_Args e)
        {
            // The trace reads SpeakerVolume_L through the getter, so it logs the model's value
            // after the setter ran.
            SpeakerVolume_L = e.Volume;
            Trace.WriteLine(DateTime.Now + " : Speaker_L_Change : " + SpeakerVolume_L.ToString());
        }
        private void MyCoreAudio_SpeakerVolume_R_Changed(object sender, AudioCoreModel.SpeakerVolume_R_Args e)
        {
            SpeakerVolume_R = e.Volume;
            Trace.WriteLine(DateTime.Now + " : Speaker_R_Change : " + SpeakerVolume_R.ToString());
        }

        /// <summary>
        /// Getter and setter both go straight to the model. The view model keeps no mute field of
        /// its own.
        /// </summary>
        public bool IsSpeakerMuted
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.IsSpeakerMuted;
                else
                    return false;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.IsSpeakerMuted = value;
                    OnPropertyChanged("IsSpeakerMuted");
                }
            }
        }

        //Speaker_L
        public int SpeakerVolume_L
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.SpeakerVolume_L;
                else
                    return 0;
            }

            // With the link on, the setter calls SpeakerVolume_R, which calls back here. The
            // recursion stops because the second call finds _speakerVolume_L already equal.
            set
            {
                if (myCoreAudio != null)
                {
                    // Example with the link on, both channels at 30, and L set to 40: the L cache
                    // and model become 40. The R setter then sets R to 40 and calls L with 40,
                    // which equals the cache and stops. Each channel reaches the model once.
                    if (_speakerVolume_L != value)
                    {
                        _speakerVolume_L = value;
                        myCoreAudio.SpeakerVolume_L = value;
                        OnPropertyChanged("SpeakerVolume_L");
                        if (speakerVol_L_R_Link)
                        {
                            SpeakerVolume_R = value;
                        }
                    }
                }
            }
        }

        //Speaker_R
        public int SpeakerVolume_R
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.SpeakerVolume_R;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    // R mirrors L. A device echo equal to the cached value ends here without
                    // writing the model.
                    if (_speakerVolume_R != value)
                    {
                        _speakerVolume_R = value;
                        myCoreAudio.SpeakerVolume_R = value;
                        OnPropertyChanged("SpeakerVolume_R");
                        if (speakerVol_L_R_Link)
                        {
                            SpeakerVolume_L = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No notification: the flag matters only at the next volume write.
        /// </summary>
        public bool SpeakerVol_L_R_Link
        {
            get { return speakerVol_L_R_Link; }
            set
            {
                speakerVol_L_R_Link = value;
            }
        }


        /// <summary>
        /// As with the speaker, any write also unmutes SPDIF.
        /// </summary>
        public int SPDIFVolume
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.SpdifVolume;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.SpdifVolume = value;
                    OnPropertyChanged("SPDIFVolume");
                    IsSPDIFMuted = false;
                    OnPropertyChanged("IsSPDIFMuted");
                }
            }
        }
        private void MyCoreAudio_SPDIFVolumeChanged(object sender, AudioCoreModel.SPDIFVolumeArgs e)
        {
            SPDIFVolume = e.Volume;
        }
        /// <summary>
        /// Passes the model's SPDIF mute state through the setter, which writes it back and
        /// notifies.
        /// </summary>
        private void MyCoreAudio_SPDIFMuted(object sender, AudioCoreModel.SPDIFMutedArgs e)
        {
            IsSPDIFMuted = e.Muted;
        }

        public bool SPDIF_L_R_Link
        {
            get { return spdif_L_R_Link; }
            set
            {
                spdif_L_R_Link = value;
            }
        }

        //SPDIF_L
        public int SPDIFVolume_L
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.SpdifVolume_L;
                else
                    return 0;
            }

            // Unlike the speaker, the linked channel is written to the model directly, so there is
            // no recursion and no change check. Every write also unmutes SPDIF.
            set
            {
                if (myCoreAudio != null)
                {
                    // Example with the link on: writing L = 20 sets both model channels to 20,
                    // notifies both and unmutes SPDIF.
                    myCoreAudio.SpdifVolume_L = value;
                    OnPropertyChanged("SPDIFVolume_L");
                    if (spdif_L_R_Link)
                    {
                        myCoreAudio.SpdifVolume_R = value;
                        OnPropertyChanged("SPDIFVolume_R");
                    }
                    IsSPDIFMuted = false;
                    OnPropertyChanged("IsSPDIFMuted");
                }
            }
        }
        /// <summary>
        /// The device value goes through the setter, so with the link on a change on L is also
        /// written to the model's R, and SPDIF is unmuted.
        /// </summary>
        private void MyCoreAudio_SPDIFVolume_L_Changed(object sender, AudioCoreModel.SPDIFVolume_L_Args e)
        {
            SPDIFVolume_L = e.Volume;
        }

        //SPDIF_R
        public int SPDIFVolume_R
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.SpdifVolume_R;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    // Same as SPDIFVolume_L with the channels swapped.
                    myCoreAudio.SpdifVolume_R = value;
                    OnPropertyChanged("SPDIFVolume_R");
                    if (spdif_L_R_Link)
                    {
                        myCoreAudio.SpdifVolume_L = value;
                        OnPropertyChanged("SPDIFVolume_L");
                    }
                    IsSPDIFMuted = false;
                    OnPropertyChanged("IsSPDIFMuted");
                }
            }
        }
        private void MyCoreAudio_SPDIFVolume_R_Changed(object sender, AudioCoreModel.SPDIFVolume_R_Args e)
        {
            SPDIFVolume_R = e.Volume;
        }

        public bool IsSPDIFMuted
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.IsSPDIFMuted;
                else
                    return false;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.IsSPDIFMuted = value;
                    OnPropertyChanged("IsSPDIFMuted");
                }
            }
        }

        public int MICVolume
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.MICVolume;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.MICVolume = value;
                    OnPropertyChanged("MICVolume");
                    IsMICMuted = false;
                    OnPropertyChanged("IsMICMuted");
                }
            }
        }
        private void MyCoreAudio_MICVolumeChanged(object sender, AudioCoreModel.MICVolumeArgs e)
        {
            MICVolume = e.Volume;
        }
        /// <summary>
        /// The microphone mute from the model is routed through the setter, back to the model, then
        /// notified.
        /// </summary>
        private void MyCoreAudio_MICMuted(object sender, AudioCoreModel.MICMutedArgs e)
        {
            IsMICMuted = e.Muted;
        }

        public bool IsMICMuted
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.IsMICMuted;
                else
                    return false;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.IsMICMuted = value;
                    OnPropertyChanged("IsMICMuted");
                }
            }
        }

        /// <summary>
        /// Boost 0..3 is sent as a gain byte of 0, 8, 16 or 24 in bytes 0x0D and 0x0F, each
        /// preceded by 0x80 at 0x0C and 0x0E. The level is also stored in the high nibble of
        /// MicSelect. Values outside 0..3 keep the previous gain bytes and store the port bits
        /// only.
        /// </summary>
        public int MICBoost
        {
            get { return _micBoost; }
            set
            {
                _micBoost = value;
                _usbSetCommand[0x00] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;

                _usbSetCommand[0x0C] = 0x80; _usbSetCommand[0x0E] = 0x80;

                // Keeps only the low nibble, the mic port, before adding the new boost nibble. For
                // example, 0x31 with boost 1 becomes 0x11.
                int micselect = Library.Properties.Settings.Default.MicSelect & 0xF;

                // Example: boost 2 puts 16 in bytes 0x0D and 0x0F and adds 0x20 to the saved port
                // bits, so port 1 is stored as 0x21.
                switch (_micBoost)
                {
                    case 0:
                        _usbSetCommand[0x0D] = 0;
                        _usbSetCommand[0x0F] = 0;
                        micselect += 0x00;
                        break;
                    case 1:
                        _usbSetCommand[0x0D] = 8;
                        _usbSetCommand[0x0F] = 8;
                        micselect += 0x10;
                        break;
                    case 2:
                        _usbSetCommand[0x0D] = 16;
                        _usbSetCommand[0x0F] = 16;
                        micselect += 0x20;
                        break;
                    case 3:
                        _usbSetCommand[0x0D] = 24;
                        _usbSetCommand[0x0F] = 24;
                        micselect += 0x30;
                        break;
                }

                // Sent on every call, even when the level repeats, because this setter has no
                // change check.
                usbLib.CmdSetUSB(_usbSetCommand);

                OnPropertyChanged("MICBoost");

                // Label example: 0 gives "Off" and 3 gives "Lv3".
                if (_micBoost == 0)
                {
                    MICBoostLvString = "Off";
                }
                else
                {
                    MICBoostLvString = "Lv" + _micBoost.ToString();
                }

                // The combined port and boost value is stored with a single Save call.
                Library.Properties.Settings.Default.MicSelect = micselect;
                Library.Properties.Settings.Default.Save();
            }
        }

        public string MICBoostLvString
        {
            get { return _micBoostLvString; }
            set
            {
                _micBoostLvString = value;
                OnPropertyChanged("MICBoostLvString");
            }
        }


        /// <summary>
        /// Like the other volume setters, writing the line-in volume also unmutes line-in in the
        /// model.
        /// </summary>
        public int LINEVolume
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.LINEVolume;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.LINEVolume = value;
                    OnPropertyChanged("LINEVolume");
                    IsLINEMuted = false;
                    OnPropertyChanged("IsLINEMuted");
                }
            }
        }
        private void MyCoreAudio_LINEVolumeChanged(object sender, AudioCoreModel.LINEVolumeArgs e)
        {
            LINEVolume = e.Volume;
        }
        /// <summary>
        /// Line-in mute from the model passes through the setter, which writes it back and
        /// notifies.
        /// </summary>
        private void MyCoreAudio_LINEMuted(object sender, AudioCoreModel.LineMutedArgs e)
        {
            IsLINEMuted = e.Muted;
        }

        /// <summary>
        /// Read at each line-in write. Changing it raises no notification.
        /// </summary>
        public bool LINEin_L_R_Link
        {
            get { return linein_L_R_Link; }
            set
            {
                linein_L_R_Link = value;
            }
        }

        // Line_in_L
        public int LINEVolume_L
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.LINEVolume_L;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    // With the link on, the other channel is written straight to the model rather
                    // than through its setter, so no recursion occurs.
                    myCoreAudio.LINEVolume_L = value;
                    OnPropertyChanged("LINEVolume_L");
                    if (LINEin_L_R_Link)
                    {
                        myCoreAudio.LINEVolume_R = value;
                        OnPropertyChanged("LINEVolume_R");
                    }
                    IsLINEMuted = false;
                    OnPropertyChanged("IsLINEMuted");
                }
            }
        }
        /// <summary>
        /// A device change passes through the setter, so with the link on it is copied to the other
        /// channel and line-in is unmuted.
        /// </summary>
        private void MyCoreAudio_LINEVolume_L_Changed(object sender, AudioCoreModel.LINEVolume_L_Args e)
        {
            LINEVolume_L = e.Volume;
        }

        // Line-in_R
        public int LINEVolume_R
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.LINEVolume_R;
                else
                    return 0;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    // Mirror of LINEVolume_L with the channels swapped.
                    myCoreAudio.LINEVolume_R = value;
                    OnPropertyChanged("LINEVolume_R");
                    if (LINEin_L_R_Link)
                    {
                        myCoreAudio.LINEVolume_L = value;
                        OnPropertyChanged("LINEVolume_L");
                    }
                    IsLINEMuted = false;
                    OnPropertyChanged("IsLINEMuted");
                }
            }
        }
        private void MyCoreAudio_LINEVolume_R_Changed(object sender, AudioCoreModel.LINEVolume_R_Args e)
        {
            LINEVolume_R = e.Volume;
        }



        public bool IsLINEMuted
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.IsLineMuted;
                else
                    return false;
            }

            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.IsLineMuted = value;
                    OnPropertyChanged("IsLINEMuted");
                }
            }
        }

        /// <summary>
        /// Read inside the headphone setters. Changing it raises no notification and sends nothing.
        /// </summary>
        public bool IsHeadphone_DS1882_Link
        {
            get { return isHeadphone_DS1882_Link; }
            set
            {
                isHeadphone_DS1882_Link = value;
            }
        }

        public int Headphone_DS1882_L
        {
            // Returns the stored level, not a value read back from the card.
            get
            {
                return headphone_DS1882_L;
            }
            // The device value is an attenuation: 50 - value / 2, using integer division. For
            // example, 38 gives 31, and 0 is sent as 0x3F instead of 50. Bytes 0x14/0x15 are
            // channel 1 control and attenuation. Control 0xC0 is muted and 0x80 is unmuted.
            set
            {
                // When logging is on, every requested value is traced, repeats included.
                if (Library.Properties.Settings.Default.LogEnable)
                {
                    Trace.WriteLine(DateTime.Now + " : Hp_X_<- : " + value.ToString());
                }
                // Example with the link on, both channels at 38, and L set to 40. L's bytes become
                // 0x80 and 30 (50 - 20). The R setter fills 0x16/0x17, then sends and saves R. Its
                // call back into L stops here, and finally L sends and saves.
                if (headphone_DS1882_L != value)
                {
                    headphone_DS1882_L = value;
                    _usbSetCommand[0x00] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;

                    //Con_Reg_1
                    if (HeadphoneDS1882mute)
                    {
                        // The control byte follows the current mute state, so a level change never
                        // unmutes the headphone.
                        _usbSetCommand[0x14] = 0xC0;
                    }
                    else
                    {
                        _usbSetCommand[0x14] = 0x80;
                    }
                    //Ch1_Atten
                    if (headphone_DS1882_L == 0)
                        _usbSetCommand[0x15] = 0x3F;
                    else
                        _usbSetCommand[0x15] = (byte)(50 - value / 2);

                    // With the link on, the other channel is set before this channel's command is
                    // sent. Its send carries both channels' bytes, and the send here repeats them.
                    if (IsHeadphone_DS1882_Link)
                    {
                        Headphone_DS1882_R = value;
                    }

                    usbLib.CmdSetUSB(_usbSetCommand);

                    OnPropertyChanged("Headphone_DS1882_L");
                    // The display copy is updated only when the level changed.
                    Headphone1882SettingStringL = headphone_DS1882_L;

                    // Each channel saves its own level, so with the link on one slider move causes
                    // two saves.
                    Library.Properties.Settings.Default.headphone_L = headphone_DS1882_L;
                    Library.Properties.Settings.Default.Save();
                }
            }
        }

        // Headphone_X->
        public int Headphone_DS1882_R
        {
            get
            {
                return headphone_DS1882_R;
            }
            set
            {
                // Unlike the L setter, this traces even when logging is off. Without a listener
                // the trace goes nowhere.
                Trace.WriteLine(DateTime.Now + " : Hp_X_-> : " + value.ToString());

                // This change check ends the link recursion when the L setter calls back with the
                // same value.
                if (headphone_DS1882_R != value)
                {
                    headphone_DS1882_R = value;
                    _usbSetCommand[0x00] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;

                    //Con_Reg_1
                    if (HeadphoneDS1882mute)
                    {
                        // Channel 2 control byte, with the same mute coding as channel 1.
                        _usbSetCommand[0x16] = 0xC0;
                    }
                    else
                    {
                        _usbSetCommand[0x16] = 0x80;
                    }
                    //Ch2_Atten
                    if (headphone_DS1882_R == 0)
                        _usbSetCommand[0x17] = 0x3F;
                    else
                        _usbSetCommand[0x17] = (byte)(50 - value / 2);

                    // With the link on, L is updated first, and its send already carries the new R
                    // bytes written above.
                    if (IsHeadphone_DS1882_Link)
                    {
                        Headphone_DS1882_L = value;
                    }

                    usbLib.CmdSetUSB(_usbSetCommand);

                    OnPropertyChanged("Headphone_DS1882_R");
                    Headphone1882SettingStringR = headphone_DS1882_R;

                    Library.Properties.Settings.Default.headphone_R = headphone_DS1882_R;
                    Library.Properties.Settings.Default.Save();
                }
            }
        }

        // Headphone1882SettingStringL
        public int Headphone1882SettingStringL
        {
            get
            {
                return headphone1882SettingStringL;
            }
            set
            {
                headphone1882SettingStringL = value;
                OnPropertyChanged("Headphone1882SettingStringL");
            }
        }

        // Headphone1882SettingStringR
        public int Headphone1882SettingStringR
        {
            get
            {
                return headphone1882SettingStringR;
            }
            set
            {
                headphone1882SettingStringR = value;
                OnPropertyChanged("Headphone1882SettingStringR");
            }
        }

        public bool HeadphoneDS1882mute
        {
            get
            {
                return headphoneDS1882mute;
            }
            // Mute rewrites both control bytes and recomputes both attenuation bytes from the
            // current levels. A level of 0 gives 0x3F, as in the level setters.
            set
            {
                // Example: turning mute on with L at 38 and R at 0 sends 0xC0 and 31 for channel
                // 1, and 0xC0 and 0x3F for channel 2.
                if (headphoneDS1882mute != value)
                {
                    headphoneDS1882mute = value;
                    _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                    if (headphoneDS1882mute)
                    {
                        _usbSetCommand[0x14] = 0xC0;
                        _usbSetCommand[0x16] = 0xC0;
                    }
                    else
                    {
                        _usbSetCommand[0x14] = 0x80;
                        _usbSetCommand[0x16] = 0x80;
                    }

                    _usbSetCommand[0x15] = Headphone_DS1882_L == 0 ? (byte)0x3F : (byte)(50 - Headphone_DS1882_L / 2);
                    _usbSetCommand[0x17] = Headphone_DS1882_R == 0 ? (byte)0x3F : (byte)(50 - Headphone_DS1882_R / 2);

                    usbLib.CmdSetUSB(_usbSetCommand);

                    OnPropertyChanged("HeadphoneDS1882mute");

                    // Saved only on a change, like the levels.
                    Library.Properties.Settings.Default.headphonemute = headphoneDS1882mute;
                    Library.Properties.Settings.Default.Save();
                }
            }
        }

        public bool IsLineOutmute
        {
            get
            {
                return isLineOutmute;
            }
            set
            {
                // Byte 0x19 is 0x81 for muted and 0x80 for playing.
                if (isLineOutmute != value)
                {
                    // The byte changes only here. Every later send from the other setters carries
                    // its last value, because they share the buffer.
                    isLineOutmute = value;
                    _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                    if (isLineOutmute)
                    {
                        _usbSetCommand[0x19] = 0x81;
                    }
                    else
                    {
                        _usbSetCommand[0x19] = 0x80;
                    }
                    usbLib.CmdSetUSB(_usbSetCommand);

                    Library.Properties.Settings.Default.lineoutmute = isLineOutmute;
                    Library.Properties.Settings.Default.Save();

                    OnPropertyChanged("IsLineOutmute");
                }
            }
        }

        public ICommand CmdHeadPhoneSwitchUp { get; private set; }
        /// <summary>
        /// Cycles 0, 1, 2 and back to 0. The down command cycles the other way.
        /// </summary>
        private void headphoneswitchup(object obj)
        {
            switch (SetHeadphone)
            {
                case 0:
                    SetHeadphone = 1;
                    break;
                case 1:
                    SetHeadphone = 2;
                    break;
                case 2:
                    SetHeadphone = 0;
                    break;
                default:
                    break;
            }
        }

        public ICommand CmdHeadPhoneSwitchDown { get; private set; }
        /// <summary>
        /// 0 goes to 2, 1 to 0 and 2 to 1. A value outside 0..2 is left alone.
        /// </summary>
        private void headphoneswitchdown(object obj)
        {
            switch (SetHeadphone)
            {
                case 0:
                    SetHeadphone = 2;
                    break;
                case 1:
                    SetHeadphone = 0;
                    break;
                case 2:
                    SetHeadphone = 1;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Set only by SetHeadphone. An out-of-range port leaves the last label.
        /// </summary>
        public string StrHeadphone
        {
            get { return strHeadphone; }
            set
            {
                strHeadphone = value;
                OnPropertyChanged("StrHeadphone");
            }
        }
        public int SetHeadphone
        {
            get { return setHeadphoneControl; }
            // Byte 0x1A selects the headphone port: 0x80 Auto, 0xC0 Back, 0xC1 Front. Values
            // outside 0..2 only store the number and notify, with no command or save.
            set
            {
                // The number is stored before the switch, so the getter returns an out-of-range
                // value even though nothing was sent.
                setHeadphoneControl = value;
                switch (setHeadphoneControl)
                {
                    case 0:
                        _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                        _usbSetCommand[0x1A] = 0x80;
                        usbLib.CmdSetUSB(_usbSetCommand);
                        StrHeadphone = "Auto";
                        Library.Properties.Settings.Default.headphoneselect = 0;
                        Library.Properties.Settings.Default.Save();
                        break;
                    case 1:
                        _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                        _usbSetCommand[0x1A] = 0xC0;
                        usbLib.CmdSetUSB(_usbSetCommand);
                        StrHeadphone = "Back";
                        Library.Properties.Settings.Default.headphoneselect = 1;
                        Library.Properties.Settings.Default.Save();
                        break;
                    case 2:
                        _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                        _usbSetCommand[0x1A] = 0xC1;
                        usbLib.CmdSetUSB(_usbSetCommand);
                        StrHeadphone = "Front";
                        Library.Properties.Settings.Default.headphoneselect = 2;
                        Library.Properties.Settings.Default.Save();
                        break;
                }
                // Notified in every case, out-of-range values included.
                OnPropertyChanged("SetHeadphone");
            }
        }

        public ICommand CmdMicSwitchUp { get; private set; }
        /// <summary>
        /// Same cycle as the headphone up command: 0 to 1, 1 to 2, 2 to 0.
        /// </summary>
        private void micswitchup(object obj)
        {
            switch (SetMicDS1882Control)
            {
                case 0:
                    SetMicDS1882Control = 1;
                    break;
                case 1:
                    SetMicDS1882Control = 2;
                    break;
                case 2:
                    SetMicDS1882Control = 0;
                    break;
                default:
                    break;
            }
        }
        public ICommand CmdMicSwitchDown { get; private set; }
        /// <summary>
        /// Reverse cycle: 0 to 2, 2 to 1, 1 to 0.
        /// </summary>
        private void micswitchdown(object obj)
        {
            switch (SetMicDS1882Control)
            {
                case 0:
                    SetMicDS1882Control = 2;
                    break;
                case 1:
                    SetMicDS1882Control = 0;
                    break;
                case 2:
                    SetMicDS1882Control = 1;
                    break;
                default:
                    break;
            }
        }
        public string StrMic
        {
            get { return strMic; }
            set
            {
                strMic = value;
                OnPropertyChanged("StrMic");
            }
        }
        public int SetMicDS1882Control
        {
            get { return setMicDS1882Control; }
            // Byte 0x18 selects the mic port with the same coding as the headphone port. Each case
            // keeps the boost nibble (& 0xF0) and replaces only the port bits.
            set
            {
                setMicDS1882Control = value;
                // Example: MicSelect 0x21 (boost 2, port 1) set to port 2 becomes 0x20 | 0x02 =
                // 0x22.
                int micselect = Library.Properties.Settings.Default.MicSelect;
                switch (setMicDS1882Control)
                {
                    case 0:
                        _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                        _usbSetCommand[0x18] = 0x80;
                        usbLib.CmdSetUSB(_usbSetCommand);
                        StrMic = "Auto";
                        // Auto clears both port bits and keeps the boost nibble.
                        micselect = micselect & 0xF0;
                        Library.Properties.Settings.Default.MicSelect = micselect;
                        Library.Properties.Settings.Default.Save();
                        break;
                    case 1:
                        _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                        _usbSetCommand[0x18] = 0xC0;
                        usbLib.CmdSetUSB(_usbSetCommand);
                        StrMic = "Back";
                        micselect = micselect & 0xF0;
                        micselect = micselect | 0x01;
                        Library.Properties.Settings.Default.MicSelect = micselect;
                        Library.Properties.Settings.Default.Save();
                        break;
                    case 2:
                        _usbSetCommand[0x0 ] = 0xEA; _usbSetCommand[0x01] = 0x01; _usbSetCommand[0x02] = 0x11;
                        _usbSetCommand[0x18] = 0xC1;
                        usbLib.CmdSetUSB(_usbSetCommand);
                        StrMic = "Front";
                        micselect = micselect & 0xF0;
                        micselect = micselect | 0x02;
                        Library.Properties.Settings.Default.MicSelect = micselect;
                        Library.Properties.Settings.Default.Save();
                        break;
                }
                // Notified for every value, even when no case matched.
                OnPropertyChanged("SetMicDS1882Control");
            }
        }

        public bool IsDefMIC
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.IsDefCaptureMIC;
                return false;
            }
            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.IsDefCaptureMIC = value;
                }
            }
        }

        /// <summary>
        /// Writes the model's line-in default directly. Callers raise the change notification
        /// themselves, as SampleRateIndex does.
        /// </summary>
        public bool IsDefLine
        {
            get
            {
                if (myCoreAudio != null)
                    return myCoreAudio.IsDefCaptureLine;

                return false;
            }
            set
            {
                if (myCoreAudio != null)
                {
                    myCoreAudio.IsDefCaptureLine = value;
                }
            }
        }

        public int SampleRateIndex
        {
            get
            {
                return sampleRateIndex;
            }
            // The index is split twice: index / 8 gives the bit depth, and index % 8 gives the
            // rate. For example, 14 is 24-bit (group 1) at 352800 (position 6). The Windows 7 and
            // 8.1 lists leave rates out, so there the picked entry's text gives that index first.
            // Out-of-range indices change neither, but are still saved.
            set
            {
                // The field keeps the list position. layoutIndex is the position in the 24-entry
                // layout that the two switches use.
                sampleRateIndex = value;
                int layoutIndex = sampleRateIndex;
                // Only the shorter lists need the conversion. On later Windows the list is the
                // layout, so the index is used as it is.
                if ((myCoreAudio.IsWindows7 || myCoreAudio.IsWindows81) && sampleRateIndex >= 0 && sampleRateIndex < SampleRateUpdateItems.Count)
                {
                    string[] entry = SampleRateUpdateItems[sampleRateIndex].Split(new[] { "Bit, " }, StringSplitOptions.None);
                    // Example on Windows 7: index 8 is "24Bit, 96000". 24 / 8 - 2 = 1, times 8 is
                    // 8, and 96000 is position 3, giving 11. 16-bit gives group 0 and 32-bit gives
                    // group 2.
                    layoutIndex = (int.Parse(entry[0]) / 8 - 2) * 8 + Array.IndexOf(new[] { "44100", "48000", "88200", "96000", "176400", "192000" }, entry[1]);
                }
                // Only 0..23 set a bit depth. Any other value leaves the model's depth as it was.
                switch (layoutIndex)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        myCoreAudio.SetSampleBit = 16;
                        break;
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                        myCoreAudio.SetSampleBit = 24;
                        break;
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                        myCoreAudio.SetSampleBit = 32;
                        break;
                }

                // The cases for 44100 to 192000 also clear IsMicOverSampleRate, so moving down
                // from a high rate makes the microphone available again.
                switch (layoutIndex)
                {
                    case 0:
                    case 8:
                    case 16:
                        myCoreAudio.SetSampleRateDLL = 44100;
                        IsMicOverSampleRate = false;
                        OnPropertyChanged("IsMicOverSampleRate");
                        break;
                    case 1:
                    case 9:
                    case 17:
                        myCoreAudio.SetSampleRateDLL = 48000;
                        IsMicOverSampleRate = false;
                        OnPropertyChanged("IsMicOverSampleRate");
                        break;
                    case 2:
                    case 10:
                    case 18:
                        myCoreAudio.SetSampleRateDLL = 88200;
                        IsMicOverSampleRate = false;
                        OnPropertyChanged("IsMicOverSampleRate");
                        break;
                    case 3:
                    case 11:
                    case 19:
                        myCoreAudio.SetSampleRateDLL = 96000;
                        IsMicOverSampleRate = false;
                        OnPropertyChanged("IsMicOverSampleRate");
                        break;
                    case 4:
                    case 12:
                    case 20:
                        myCoreAudio.SetSampleRateDLL = 176400;
                        IsMicOverSampleRate = false;
                        OnPropertyChanged("IsMicOverSampleRate");
                        break;
                    case 5:
                    case 13:
                    case 21:
                        myCoreAudio.SetSampleRateDLL = 192000;
                        IsMicOverSampleRate = false;
                        OnPropertyChanged("IsMicOverSampleRate");
                        break;
                    // The two highest rates force speaker output and line-in capture, and mark the
                    // microphone as unavailable.
                    case 6:
                    case 14:
                    case 22:
                        myCoreAudio.SetSampleRateDLL = 352800;

                        // When the speaker flag changes, its setter already clears SPDIF, so the
                        // next line finds no change.
                        IsSpeakerChecked = true;
                        IsSPDIFChecked = false;
                        IsDefRenderDeviceChecked = true;
                        // The model is told to make the speaker the default render device.
                        myCoreAudio.IsDefRenderSpeaker = true;
                        OnPropertyChanged("IsSpeakerChecked");
                        OnPropertyChanged("IsSPDIFChecked");
                        OnPropertyChanged("IsDefRenderDeviceChecked");

                        IsMicOverSampleRate = true;
                        OnPropertyChanged("IsMicOverSampleRate");

                        IsDefCaptureDeviceChecked = false;
                        OnPropertyChanged("IsDefCaptureDeviceChecked");

                        // The line-in setter clears the microphone and lowers the capture flag.
                        // IsDefLine then makes line-in the model's default capture device.
                        IsLineInChecked = true;
                        IsDefLine = true;
                        OnPropertyChanged("IsDefLine");
                        OnPropertyChanged("IsLineInChecked");

                        break;
                    case 7:
                    case 15:
                    case 23:
                        // Same steps as the 352800 case, with the notifications in a slightly
                        // different order.
                        myCoreAudio.SetSampleRateDLL = 384000;

                        IsSpeakerChecked = true;
                        IsSPDIFChecked = false;
                        IsDefRenderDeviceChecked = true;
                        myCoreAudio.IsDefRenderSpeaker = true;
                        OnPropertyChanged("IsSpeakerChecked");
                        OnPropertyChanged("IsSPDIFChecked");
                        OnPropertyChanged("IsDefRenderDeviceChecked");

                        IsDefCaptureDeviceChecked = false;
                        OnPropertyChanged("IsDefCaptureDeviceChecked");

                        IsMicOverSampleRate = true;
                        OnPropertyChanged("IsMicOverSampleRate");

                        IsLineInChecked = true;
                        IsDefLine = true;
                        OnPropertyChanged("IsDefLine");
                        OnPropertyChanged("IsLineInChecked");
                        break;
                }

                // Saves the list position, not layoutIndex, so on Windows 7 and 8.1 the saved
                // value indexes the shorter list. It is saved even when no case matched.
                Library.Properties.Settings.Default.defaultBitSample = SampleRateIndex;
                Library.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// This setter raises no notification. SampleRateIndex raises IsMicOverSampleRate itself
        /// after each change.
        /// </summary>
        public bool IsMicOverSampleRate
        {
            get
            {
                return isMicOverSampleRate;
            }
            set
            {
                isMicOverSampleRate = value;
            }
        }

        /// <summary>
        /// The getter reads the model's OS flag, the same flag that chose the sample-rate list.
        /// </summary>
        public bool IsWindows7
        {
            get { return myCoreAudio.IsWindows7; }
            set
            {
                isWindows7 = value;
            }
        }
        public bool IsWindows81
        {
            get { return myCoreAudio.IsWindows81; }
            set
            {
                isWindows81 = value;
            }
        }

        /// <summary>
        /// The list contents depend on the OS version. Only the later-Windows list follows the
        /// group * 8 + rate layout used by SampleRateIndex.
        /// </summary>
        private void initialSampleRate()
        {
            // Windows 7 has 10 entries: 24-bit at four rates and no 32-bit.
            if (myCoreAudio.IsWindows7)
            {
                SampleRateUpdateItems = new ObservableCollection<string>()
                    {
                        "16Bit, 44100",
                        "16Bit, 48000",
                        "16Bit, 88200",
                        "16Bit, 96000",
                        "16Bit, 176400",
                        "16Bit, 192000",
                        "24Bit, 44100",
                        "24Bit, 48000",
                        "24Bit, 96000",
                        "24Bit, 192000"
                    };
            }
            else if (myCoreAudio.IsWindows81)
            {
                // Windows 8.1 has 16 entries: no 176400 for 24 and 32 bit, and nothing above
                // 192000.
                SampleRateUpdateItems = new ObservableCollection<string>()
                    {
                        "16Bit, 44100",
                        "16Bit, 48000",
                        "16Bit, 88200",
                        "16Bit, 96000",
                        "16Bit, 176400",
                        "16Bit, 192000",
                        "24Bit, 44100",
                        "24Bit, 48000",
                        "24Bit, 88200",
                        "24Bit, 96000",
                        "24Bit, 192000",
                        "32Bit, 44100",
                        "32Bit, 48000",
                        "32Bit, 88200",
                        "32Bit, 96000",
                        "32Bit, 192000"
                    };
            }
            else
            {
                // Later Windows has all 24 entries, so the list position and the layout index are
                // the same.
                SampleRateUpdateItems = new ObservableCollection<string>()
                    {
                        "16Bit, 44100",
                        "16Bit, 48000",
                        "16Bit, 88200",
                        "16Bit, 96000",
                        "16Bit, 176400",
                        "16Bit, 192000",
                        "16Bit, 352800",
                        "16Bit, 384000",
                        "24Bit, 44100",
                        "24Bit, 48000",
                        "24Bit, 88200",
                        "24Bit, 96000",
                        "24Bit, 176400",
                        "24Bit, 192000",
                        "24Bit, 352800",
                        "24Bit, 384000",
                        "32Bit, 44100",
                        "32Bit, 48000",
                        "32Bit, 88200",
                        "32Bit, 96000",
                        "32Bit, 176400",
                        "32Bit, 192000",
                        "32Bit, 352800",
                        "32Bit, 384000"
                    };
            }
        }

        /// <summary>
        /// Assigned once by initialSampleRate without a notification, so it is filled before the
        /// view binds.
        /// </summary>
        public ObservableCollection<string> SampleRateUpdateItems
        {
            get;
            set;
        }

        /// <summary>
        /// The meter setters notify on every event, even for repeated values.
        /// </summary>
        public int Show_Speaker_L_Peak_Meter
        {
            get { return show_Speaker_L_Peak_Meter; }
            set
            {
                show_Speaker_L_Peak_Meter = value;
                OnPropertyChanged("Show_Speaker_L_Peak_Meter");
            }
        }
        public int Show_Speaker_R_Peak_Meter
        {
            get { return show_Speaker_R_Peak_Meter; }
            set
            {
                show_Speaker_R_Peak_Meter = value;
                OnPropertyChanged("Show_Speaker_R_Peak_Meter");
            }
        }

        public int Show_SPDIF_L_Peak_Meter
        {
            get { return show_SPDIF_L_Peak_Meter; }
            set
            {
                show_SPDIF_L_Peak_Meter = value;
                OnPropertyChanged("Show_SPDIF_L_Peak_Meter");
            }
        }
        public int Show_SPDIF_R_Peak_Meter
        {
            get { return show_SPDIF_R_Peak_Meter; }
            set
            {
                show_SPDIF_R_Peak_Meter = value;
                OnPropertyChanged("Show_SPDIF_R_Peak_Meter");
            }
        }

        public int Show_LINE_L_Peak_Meter
        {
            get { return show_LINE_L_Peak_Meter; }
            set
            {
                show_LINE_L_Peak_Meter = value;
                OnPropertyChanged("Show_LINE_L_Peak_Meter");
            }
        }
        public int Show_LINE_R_Peak_Meter
        {
            get { return show_LINE_R_Peak_Meter; }
            set
            {
                show_LINE_R_Peak_Meter = value;
                OnPropertyChanged("Show_LINE_R_Peak_Meter");
            }
        }

        public int Show_MIC_Peak_Meter
        {
            get { return show_MIC_Peak_Meter; }
            set
            {
                show_MIC_Peak_Meter = value;
                OnPropertyChanged("Show_MIC_Peak_Meter");
            }
        }

        /// <summary>
        /// Each peak handler copies the event's Volume value into its meter property.
        /// </summary>
        private void MyCoreAudio_Speaker_L_PeakChanged(object sender, AudioCoreModel.Speaker_L_Peak_Args e)
        {
            Show_Speaker_L_Peak_Meter = e.Volume;
        }
        private void MyCoreAudio_Speaker_R_PeakChanged(object sender, AudioCoreModel.Speaker_R_Peak_Args e)
        {
            Show_Speaker_R_Peak_Meter = e.Volume;
        }

        private void MyCoreAudio_Spdif_L_PeakChanged(object sender, AudioCoreModel.Spdif_L_Peak_Args e)
        {
            Show_SPDIF_L_Peak_Meter = e.Volume;
        }
        private void MyCoreAudio_Spdif_R_PeakChanged(object sender, AudioCoreModel.Spdif_R_Peak_Args e)
        {
            Show_SPDIF_R_Peak_Meter = e.Volume;
        }

        private void MyCoreAudio_LINE_L_PeakChanged(object sender, AudioCoreModel.Linein_L_Peak_Args e)
        {
            Show_LINE_L_Peak_Meter = e.Volume;
        }
        private void MyCoreAudio_LINE_R_PeakChanged(object sender, AudioCoreModel.Linein_R_Peak_Args e)
        {
            Show_LINE_R_Peak_Meter = e.Volume;
        }

        private void MyCoreAudio_MICPeakChanged(object sender, AudioCoreModel.MIC_Peak_Args e)
        {
            Show_MIC_Peak_Meter = e.Volume;
        }


        public bool IsNahimicSurround
        {
            get { return isNahimicSurround; }
            set
            {
                isNahimicSurround = value;
                // No change check: each write sets the APO's surround state and the label.
                if (isNahimicSurround)
                {
                    nahimicAPOeffect.SurroundState = true;
                    NahimicSurroundOnOff = "ON";
                }
                else
                {
                    nahimicAPOeffect.SurroundState = false;
                    NahimicSurroundOnOff = "OFF";
                }
                OnPropertyChanged("IsNahimicSurround");
            }
        }
        public string NahimicSurroundOnOff
        {
            get
            {
                return _nahimicSurroundOnOff;
            }
            set
            {
                _nahimicSurroundOnOff = value;
                OnPropertyChanged("NahimicSurroundOnOff");
            }
        }

        public bool IsSetNahimicSurround
        {
            get { return isSetNahimicSurround; }
            set
            {
                isSetNahimicSurround = value;
                OnPropertyChanged("IsSetNahimicSurround");
            }
        }

        // Nahimic Reverb Studio
        public bool IsNahimicReverbStudio
        {
            get
            {
                return isnahimicReverbStudio;
            }
            // Only a true value acts, so a radio button being unchecked does nothing. Choosing a
            // mode sends it to the APO and clears the other five mode flags. The label changes
            // only while reverb is on.
            set
            {
                if (value)
                {
                    // The mode is sent to the APO first, which also forces the reverb gain to 100.
                    // The radio flags are updated after that.
                    NahimicReverbFilter = (int)ReverbFilter.Studio;
                    if (IsNahimicReverb)
                    {
                        NahimicReverbOnOff = "STUDIO";
                    }

                    isnahimicReverbStudio = value;

                    isnahimicReverbTheater = !value;
                    isnahimicReverbLive = !value;
                    isnahimicReverbCave = !value;
                    isnahimicReverbChurch = !value;
                    isnahimicReverbStadium = !value;

                    OnPropertyChanged("IsNahimicReverbStudio");
                    OnPropertyChanged("IsNahimicReverbTheater");
                    OnPropertyChanged("IsNahimicReverbLive");
                    OnPropertyChanged("IsNahimicReverbCave");
                    OnPropertyChanged("IsNahimicReverbChurch");
                    OnPropertyChanged("IsNahimicReverbStadium");
                }
            }
        }

        // Nahimic Reverb Theater
        public bool IsNahimicReverbTheater
        {
            get { return isnahimicReverbTheater; }
            set
            {
                // Same pattern as Studio, using ReverbFilter.Theater, which is 1.
                if (value)
                {
                    NahimicReverbFilter = (int)ReverbFilter.Theater;
                    if (IsNahimicReverb)
                    {
                        NahimicReverbOnOff = "THEATER";
                    }

                    isnahimicReverbStudio = !value;
                    isnahimicReverbTheater = value;
                    isnahimicReverbLive = !value;
                    isnahimicReverbCave = !value;
                    isnahimicReverbChurch = !value;
                    isnahimicReverbStadium = !value;

                    OnPropertyChanged("IsNahimicReverbStudio");
                    OnPropertyChanged("IsNahimicReverbTheater");
                    OnPropertyChanged("IsNahimicReverbLive");
                    OnPropertyChanged("IsNahimicReverbCave");
                    OnPropertyChanged("IsNahimicReverbChurch");
                    OnPropertyChanged("IsNahimicReverbStadium");
                }
            }
        }

        // Nahimic Reverb Live
        public bool IsNahimicReverbLive
        {
            get { return isnahimicReverbLive; }
            set
            {
                // Live is filter 2. Only the label text differs from the other modes.
                if (value)
                {
                    NahimicReverbFilter = (int)ReverbFilter.Live;
                    if (IsNahimicReverb)
                    {
                        NahimicReverbOnOff = "LIVE";
                    }

                    isnahimicReverbStudio = !value;
                    isnahimicReverbTheater = !value;
                    isnahimicReverbLive = value;
                    isnahimicReverbCave = !value;
                    isnahimicReverbChurch = !value;
                    isnahimicReverbStadium = !value;

                    OnPropertyChanged("IsNahimicReverbStudio");
                    OnPropertyChanged("IsNahimicReverbTheater");
                    OnPropertyChanged("IsNahimicReverbLive");
                    OnPropertyChanged("IsNahimicReverbCave");
                    OnPropertyChanged("IsNahimicReverbChurch");
                    OnPropertyChanged("IsNahimicReverbStadium");
                }
            }
        }

        // Nahimic Reverb Cave
        public bool IsNahimicReverbCave
        {
            get { return isnahimicReverbCave; }
            set
            {
                // Cave is filter 3, handled like the other modes.
                if (value)
                {
                    NahimicReverbFilter = (int)ReverbFilter.Cave;
                    if (IsNahimicReverb)
                    {
                        NahimicReverbOnOff = "CAVE";
                    }

                    isnahimicReverbStudio = !value;
                    isnahimicReverbTheater = !value;
                    isnahimicReverbLive = !value;
                    isnahimicReverbCave = value;
                    isnahimicReverbChurch = !value;
                    isnahimicReverbStadium = !value;

                    OnPropertyChanged("IsNahimicReverbStudio");
                    OnPropertyChanged("IsNahimicReverbTheater");
                    OnPropertyChanged("IsNahimicReverbLive");
                    OnPropertyChanged("IsNahimicReverbCave");
                    OnPropertyChanged("IsNahimicReverbChurch");
                    OnPropertyChanged("IsNahimicReverbStadium");
                }
            }
        }

        // Nahimic Reverb Church
        public bool IsNahimicReverbChurch
        {
            get { return isnahimicReverbChurch; }
            set
            {
                // Church is filter 4, handled like the other modes.
                if (value)
                {
                    NahimicReverbFilter = (int)ReverbFilter.Church;
                    if (IsNahimicReverb)
                    {
                        NahimicReverbOnOff = "CHURCH";
                    }

                    isnahimicReverbStudio = !value;
                    isnahimicReverbTheater = !value;
                    isnahimicReverbLive = !value;
                    isnahimicReverbCave = !value;
                    isnahimicReverbChurch = value;
                    isnahimicReverbStadium = !value;

                    OnPropertyChanged("IsNahimicReverbStudio");
                    OnPropertyChanged("IsNahimicReverbTheater");
                    OnPropertyChanged("IsNahimicReverbLive");
                    OnPropertyChanged("IsNahimicReverbCave");
                    OnPropertyChanged("IsNahimicReverbChurch");
                    OnPropertyChanged("IsNahimicReverbStadium");
                }
            }
        }

        // Nahimic Reverb Stadium
        public bool IsNahimicReverbStadium
        {
            get { return isnahimicReverbStadium; }
            set
            {
                // Stadium is filter 5, the last value of ReverbFilter.
                if (value)
                {
                    NahimicReverbFilter = (int)ReverbFilter.Stadium;
                    if (IsNahimicReverb)
                    {
                        NahimicReverbOnOff = "STADIUM";
                    }

                    isnahimicReverbStudio = !value;
                    isnahimicReverbTheater = !value;
                    isnahimicReverbLive = !value;
                    isnahimicReverbCave = !value;
                    isnahimicReverbChurch = !value;
                    isnahimicReverbStadium = value;

                    OnPropertyChanged("IsNahimicReverbStudio");
                    OnPropertyChanged("IsNahimicReverbTheater");
                    OnPropertyChanged("IsNahimicReverbLive");
                    OnPropertyChanged("IsNahimicReverbCave");
                    OnPropertyChanged("IsNahimicReverbChurch");
                    OnPropertyChanged("IsNahimicReverbStadium");
                }
            }
        }
        //-------------------------------------
        public int NahimicReverbFilter
        {
            // Reads the current filter back from the APO, not from the field set below.
            get { return (int)nahimicAPOeffect.ReverbFilter; }
            set
            {
                // Every mode change also forces the reverb gain to 100.
                nahimicReverbFilter = value;
                nahimicAPOeffect.ReverbGain = 100;
                // The APO receives the stored field, which was set just above.
                nahimicAPOeffect.MySetReverbFilter(nahimicReverbFilter);
            }
        }

        // NahimicReverb On/Off
        public bool IsNahimicReverb
        {
            // Reading the value also syncs the mode radios and the label with the APO filter. With
            // reverb off, it clears all the radios.
            get
            {
                if (isNahimicReverb)
                {
                    // Only the matching flag is set true here. The others keep whatever the last
                    // mode setter left.
                    switch (NahimicReverbFilter)
                    {
                        case (int)ReverbFilter.Studio:
                            isnahimicReverbStudio = true;
                            NahimicReverbOnOff = "STUDIO";
                            OnPropertyChanged("IsNahimicReverbStudio");
                            break;
                        case (int)ReverbFilter.Theater:
                            isnahimicReverbTheater = true;
                            NahimicReverbOnOff = "THEATER";
                            OnPropertyChanged("IsNahimicReverbTheater");
                            break;
                        case (int)ReverbFilter.Live:
                            isnahimicReverbLive = true;
                            NahimicReverbOnOff = "LIVE";
                            OnPropertyChanged("IsNahimicReverbLive");
                            break;
                        case (int)ReverbFilter.Cave:
                            isnahimicReverbCave = true;
                            NahimicReverbOnOff = "CAVE";
                            OnPropertyChanged("IsNahimicReverbCave");
                            break;
                        case (int)ReverbFilter.Church:
                            isnahimicReverbChurch = true;
                            NahimicReverbOnOff = "CHURCH";
                            OnPropertyChanged("IsNahimicReverbChurch");
                            break;
                        case (int)ReverbFilter.Stadium:
                            isnahimicReverbStadium = true;
                            NahimicReverbOnOff = "STADIUM";
                            OnPropertyChanged("IsNahimicReverbStadium");
                            break;
                    }
                }
                else
                {
                    // With reverb off, the label is "OFF" and all six radios are cleared and
                    // notified.
                    NahimicReverbOnOff = "OFF";
                    isnahimicReverbStudio = false;
                    isnahimicReverbTheater = false;
                    isnahimicReverbLive = false;
                    isnahimicReverbCave = false;
                    isnahimicReverbChurch = false;
                    isnahimicReverbStadium = false;
                    OnPropertyChanged("IsNahimicReverbStudio");
                    OnPropertyChanged("IsNahimicReverbTheater");
                    OnPropertyChanged("IsNahimicReverbLive");
                    OnPropertyChanged("IsNahimicReverbCave");
                    OnPropertyChanged("IsNahimicReverbChurch");
                    OnPropertyChanged("IsNahimicReverbStadium");
                }
                return isNahimicReverb;
            }

            set
            {
                // The gain is set to 100 before the state is sent, so each on/off switch also
                // resets the gain.
                isNahimicReverb = value;
                nahimicAPOeffect.ReverbGain = 100;
                nahimicAPOeffect.ReverbState = isNahimicReverb;
                // The label is not set in this setter. A bound view answers this notification by
                // reading the getter, which sets it.
                OnPropertyChanged("IsNahimicReverb");
            }
        }

        public bool IsSetNahimicReverb
        {
            get { return isSetNahimicReverb; }
            set
            {
                isSetNahimicReverb = value;
                OnPropertyChanged("IsSetNahimicReverb");
            }
        }

        public string NahimicReverbOnOff
        {
            get
            {
                return _nahimicReverbOnOff;
            }
            set
            {
                _nahimicReverbOnOff = value;
                OnPropertyChanged("NahimicReverbOnOff");
            }
        }

        // Nahimic Compressor SOFTER
        public bool IsnahimicCompressorSOFTER
        {
            get { return isnahimicCompressorSOFTER; }
            set
            {
                // Compressor mode numbers: 2 Softer, 1 Balanced, 0 Louder. The SmartVolumeFilter
                // cases in the getter map them back to labels.
                if (value)
                {
                    // The mode is sent to the APO before the radios change. The label changes only
                    // while the compressor is on.
                    NahimicCompressorFilter = (int)SmartVolumeFilter.Softer;

                    isnahimicCompressorSOFTER = value;
                    isnahimicCompressorBALANCED = !value;
                    isnahimicCompressorLOUDER = !value;

                    if (IsNahimicCompressor)
                    {
                        NahimicCompressorOnOff = "SOFTER";
                    }

                    OnPropertyChanged("IsnahimicCompressorSOFTER");
                    OnPropertyChanged("IsnahimicCompressorBALANCED");
                    OnPropertyChanged("IsnahimicCompressorLOUDER");
                }
            }
        }
        // Nahimic Compressor BALANCED
        public bool IsnahimicCompressorBALANCED
        {
            get { return isnahimicCompressorBALANCED; }
            set
            {
                if (value)
                {
                    // Balanced is mode 1, handled like Softer.
                    NahimicCompressorFilter = (int)SmartVolumeFilter.Balanced;

                    isnahimicCompressorSOFTER = !value;
                    isnahimicCompressorBALANCED = value;
                    isnahimicCompressorLOUDER = !value;

                    if (IsNahimicCompressor)
                    {
                        NahimicCompressorOnOff = "BALANCED";
                    }

                    OnPropertyChanged("IsnahimicCompressorSOFTER");
                    OnPropertyChanged("IsnahimicCompressorBALANCED");
                    OnPropertyChanged("IsnahimicCompressorLOUDER");
                }
            }
        }
        // Nahimic Compressor LOUDER
        public bool IsnahimicCompressorLOUDER
        {
            get { return isnahimicCompressorLOUDER; }
            set
            {
                if (value)
                {
                    // Louder is mode 0, handled like Softer.
                    NahimicCompressorFilter = (int)SmartVolumeFilter.Louder;

                    isnahimicCompressorSOFTER = !value;
                    isnahimicCompressorBALANCED = !value;
                    isnahimicCompressorLOUDER = value;

                    if (IsNahimicCompressor)
                    {
                        NahimicCompressorOnOff = "LOUDER";
                    }

                    OnPropertyChanged("IsnahimicCompressorSOFTER");
                    OnPropertyChanged("IsnahimicCompressorBALANCED");
                    OnPropertyChanged("IsnahimicCompressorLOUDER");
                }
            }
        }
        public string NahimicCompressorOnOff
        {
            get
            {
                return _nahimicCompressorOnOff;
            }
            set
            {
                _nahimicCompressorOnOff = value;
                OnPropertyChanged("NahimicCompressorOnOff");
            }
        }

        public int NahimicCompressorFilter
        {
            // Reading the value also refreshes the label text for the stored mode, even when the
            // compressor is off.
            get
            {
                // A mode number outside 0..2 leaves the label as it was.
                switch (nahimicCompressorFilter)
                {
                    case (int)SmartVolumeFilter.Louder:
                        NahimicCompressorOnOff = "LOUDER";
                        break;
                    case (int)SmartVolumeFilter.Balanced:
                        NahimicCompressorOnOff = "BALANCED";
                        break;
                    case (int)SmartVolumeFilter.Softer:
                        NahimicCompressorOnOff = "SOFTER";
                        break;
                }
                return nahimicCompressorFilter;
            }
            set
            {
                nahimicCompressorFilter = value;
                // The gain is set to 100 before the mode is sent, as in the reverb filter setter.
                nahimicAPOeffect.SmartVolumeGain = 100;
                nahimicAPOeffect.MySetSmartVolume(nahimicCompressorFilter);
            }
        }

        // NahimicCompressor On/Off
        public bool IsNahimicCompressor
        {
            // Like IsNahimicReverb, reading this syncs the mode radios, or clears them when the
            // compressor is off.
            get
            {
                if (isNahimicCompressor)
                {
                    // Only the matching radio is set. The others keep the values left by the last
                    // mode setter.
                    switch (nahimicCompressorFilter)
                    {
                        case (int)SmartVolumeFilter.Louder:
                            NahimicCompressorOnOff = "LOUDER";
                            isnahimicCompressorLOUDER = true;
                            OnPropertyChanged("IsnahimicCompressorLOUDER");
                            break;
                        case (int)SmartVolumeFilter.Balanced:
                            NahimicCompressorOnOff = "BALANCED";
                            isnahimicCompressorBALANCED = true;
                            OnPropertyChanged("IsnahimicCompressorBALANCED");
                            break;
                        case (int)SmartVolumeFilter.Softer:
                            NahimicCompressorOnOff = "SOFTER";
                            isnahimicCompressorSOFTER = true;
                            OnPropertyChanged("IsnahimicCompressorSOFTER");
                            break;
                    }
                }
                else
                {
                    // With the compressor off, all three radios are cleared and "OFF" is shown.
                    NahimicCompressorOnOff = "OFF";
                    isnahimicCompressorLOUDER = false;
                    isnahimicCompressorSOFTER = false;
                    isnahimicCompressorBALANCED = false;
                    OnPropertyChanged("IsnahimicCompressorSOFTER");
                    OnPropertyChanged("IsnahimicCompressorBALANCED");
                    OnPropertyChanged("IsnahimicCompressorLOUDER");
                }
                return isNahimicCompressor;
            }
            set
            {
                // Notified before the APO is updated. When switched on, the label changes only
                // through the getter read that this notification leads to.
                isNahimicCompressor = value;
                OnPropertyChanged("IsNahimicCompressor");
                nahimicAPOeffect.SmartVolumeGain = 100;
                nahimicAPOeffect.SmartVolumeState = isNahimicCompressor;
                if (!isNahimicCompressor)
                {
                    NahimicCompressorOnOff = "OFF";
                }
            }
        }

        public bool IsSetNahimicCompressor
        {
            get { return isSetNahimicCompressor; }
            set
            {
                isSetNahimicCompressor = value;
                OnPropertyChanged("IsSetNahimicCompressor");
            }
        }

        public bool IsNahimicVolume
        {
            // Returns the APO's live state, so a change made outside this view model shows on the
            // next read.
            get
            {
                return nahimicAPOeffect.VolumeStabilizerState;
            }
            set
            {
                // The state goes to the APO at once. When on, the label shows the stored level;
                // for example, 25 gives "25 %".
                isNahimicVolume = value;
                nahimicAPOeffect.VolumeStabilizerState = isNahimicVolume;
                OnPropertyChanged("IsNahimicVolume");
                if (!isNahimicVolume)
                {
                    NahimicVolumeLevelString = "OFF";
                }
                else
                {
                    NahimicVolumeLevelString = nahimicVolumeLevel.ToString() + " %";
                }
                OnPropertyChanged("NahimicVolumeLevel");
                OnPropertyChanged("NahimicVolumeLevelString");
            }
        }

        public bool IsSetNahimicVolume
        {
            get { return isSetNahimicVolume; }
            set
            {
                isSetNahimicVolume = value;
                OnPropertyChanged("IsSetNahimicVolume");
            }
        }

        public int NahimicVolumeLevel
        {
            get
            {
                return nahimicVolumeLevel;
            }
            set
            {
                // The level is sent to the APO before the stabiliser is switched on.
                nahimicVolumeLevel = value;
                nahimicAPOeffect.VolumeStabilizerLevel = nahimicVolumeLevel;
                // Any positive level also switches the stabiliser on. A level of 0 leaves the
                // on/off state unchanged.
                if (value > 0)
                {
                    IsNahimicVolume = true;
                }
                // The label shows the new number whatever the on/off state.
                NahimicVolumeLevelString = nahimicVolumeLevel.ToString() + " %";
                OnPropertyChanged("NahimicVolumeLevel");
            }
        }

        public string NahimicVolumeLevelString
        {
            get
            {
                return nahimicVolumeLevelString;
            }
            set
            {
                nahimicVolumeLevelString = value;
                OnPropertyChanged("NahimicVolumeLevelString");
            }
        }

        public bool IsNahimicNoise
        {
            get { return isNahimicNoise; }
            set
            {
                // Unlike IsNahimicVolume, the getter here returns this stored field rather than
                // the APO state.
                isNahimicNoise = value;
                nahimicAPOeffect.NoiseReductionState = isNahimicNoise;
                if (!isNahimicNoise)
                {
                    NahimicNoiseLevelString = "OFF";
                }
                else
                {
                    NahimicNoiseLevelString = nahimicNoiseLevel.ToString() + " %";
                }
                OnPropertyChanged("NahimicNoiseLevel");
                OnPropertyChanged("IsNahimicNoise");
                OnPropertyChanged("NahimicNoiseLevelString");
            }
        }

        public int NahimicNoiseLevel
        {
            get
            {
                return nahimicNoiseLevel;
            }
            set
            {
                // The order differs from the stabiliser: noise reduction is switched on before the
                // level is sent.
                nahimicNoiseLevel = value;
                // Any positive level also switches noise reduction on before the level is sent.
                if (value > 0)
                {
                    IsNahimicNoise = true;
                }
                nahimicAPOeffect.NoiseReductionLevel = nahimicNoiseLevel;
                NahimicNoiseLevelString = nahimicNoiseLevel.ToString() + " %";
                OnPropertyChanged("NahimicNoiseLevel");
                OnPropertyChanged("NahimicNoiseLevelString");
            }
        }
        public string NahimicNoiseLevelString
        {
            get
            {
                return nahimicNoiseLevelString;
            }
            set
            {
                nahimicNoiseLevelString = value;
                OnPropertyChanged("NahimicNoiseLevelString");
            }
        }

        public bool IsSetNahimicNoise
        {
            get { return isSetNahimicNoise; }
            set
            {
                isSetNahimicNoise = value;
                OnPropertyChanged("IsSetNahimicNoise");
            }
        }

        public ICommand CmdNahimicSurroundBtn { get; private set; }
        private void nahimicSurroundBtn(object obj)
        {

            // Toggles the effect itself, so this button flips both the APO surround state and its
            // label.
            if (IsNahimicSurround)
                IsNahimicSurround = false;
            else
                IsNahimicSurround = true;
        }

        public ICommand CmdNahimicReverbBtn { get; private set; }
        /// <summary>
        /// Only toggles the panel flag. The effect itself is switched by IsNahimicReverb.
        /// </summary>
        private void nahimicReverbBtn(object obj)
        {
            if (IsSetNahimicReverb)
            {
                IsSetNahimicReverb = false;
            }
            else
            {
                IsSetNahimicReverb = true;
            }
        }

        public ICommand CmdNahimicCompressorBtn { get; private set; }
        /// <summary>
        /// Toggles only the compressor panel flag. IsNahimicCompressor switches the effect.
        /// </summary>
        private void nahimicCompressorBtn(object obj)
        {
            if (IsSetNahimicCompressor)
            {
                IsSetNahimicCompressor = false;
            }
            else
            {
                IsSetNahimicCompressor = true;
            }

        }

        public ICommand CmdNahimicVolumeBtn { get; private set; }
        /// <summary>
        /// Toggles only the stabiliser panel flag. IsNahimicVolume switches the effect.
        /// </summary>
        private void nahimicVolumeBtn(object obj)
        {
            if (IsSetNahimicVolume)
            {
                IsSetNahimicVolume = false;
            }
            else
            {
                IsSetNahimicVolume = true;
            }
        }

        public ICommand CmdNahimicNoiseBtn { get; private set; }
        /// <summary>
        /// Toggles only the noise panel flag. IsNahimicNoise switches the effect.
        /// </summary>
        private void nahimicNoiseBtn(object obj)
        {
            if (IsSetNahimicNoise)
            {
                IsSetNahimicNoise = false;
            }
            else
            {
                IsSetNahimicNoise = true;
            }

        }

        public bool IsNahimicRender
        {
            get { return isNahimicRender; }
            // Turning the render group off saves the surround, reverb and compressor states, then
            // switches them off. Turning it on restores the saved states. The APO's global render
            // state stays on either way.
            set
            {
                isNahimicRender = value;

                if (!isNahimicRender)
                {
                    // The states are read through the getters. Reading IsNahimicReverb and
                    // IsNahimicCompressor also resyncs their radios and labels.
                    _surround = IsNahimicSurround;
                    _reverb = IsNahimicReverb;
                    _compressor = IsNahimicCompressor;

                    // Each setter sends the off state to the APO, while the saved flags keep the
                    // user's choice.
                    IsNahimicSurround = false;
                    IsNahimicReverb = false;
                    IsNahimicCompressor = false;
                }
                else
                {
                    // Restores through the setters, so the APO receives each saved state.
                    IsNahimicSurround = _surround;
                    IsNahimicReverb = _reverb;
                    IsNahimicCompressor = _compressor;
                }
                nahimicAPOeffect.RenderGlobalState = true;

                OnPropertyChanged("IsNahimicRender");
            }
        }

        public bool IsNahimicCapture
        {
            get { return isNahimicCapture; }
            // Same save-and-restore for the capture effects, noise reduction and volume
            // stabiliser.
            set
            {
                isNahimicCapture = value;
                // The capture global state is set before the effects are saved or restored.
                nahimicAPOeffect.CaptureGlobalState = true;
                if (!isNahimicCapture)
                {
                    // IsNahimicVolume reads the APO while IsNahimicNoise reads its field, so the
                    // two saved values come from different sources.
                    _volume = IsNahimicVolume;
                    _noise = IsNahimicNoise;

                    // Noise is switched off before the stabiliser, and the restore below uses the
                    // same order.
                    IsNahimicNoise = false;
                    IsNahimicVolume = false;
                }
                else
                {
                    IsNahimicNoise = _noise;
                    IsNahimicVolume = _volume;
                }

                OnPropertyChanged("IsNahimicCapture");
            }
        }

        public bool IsNahimicbassBoostState
        {
            get { return isnahimicbassBoostState; }
            set
            {
                // Each write goes to the APO and refreshes the ON/OFF label binding.
                isnahimicbassBoostState = value;
                nahimicAPOeffect.BassBoostState = isnahimicbassBoostState;
                OnPropertyChanged("IsNahimicbassBoostState");
                OnPropertyChanged("NahimicBassBoostOnOff");
                OnPropertyChanged("NahimicBassBoostColor");
            }
        }
        public int NahimicBassBoostGain
        {
            get { return nahimicbassBoostGain; }
            set
            {
                // Gains are forwarded to the APO without a range check.
                nahimicbassBoostGain = value;
                nahimicAPOeffect.BassBoostGain = nahimicbassBoostGain;
                OnPropertyChanged("NahimicBassBoostGain");
            }
        }
        public string NahimicBassBoostOnOff
        {
            get
            {
                // The label is derived from the field on each read, so it depends on the
                // notification raised by the state setter.
                if (isnahimicbassBoostState)
                {
                    return "ON";
                }
                else
                {
                    return "OFF";
                }
            }
        }
        /// <summary>
        /// Voice clarity works like bass boost: the state goes to the APO, then the label
        /// notifications follow.
        /// </summary>
        public bool IsNahimicvoiceClarityState
        {
            get { return isnahimicvoiceClarityState; }
            set
            {
                isnahimicvoiceClarityState = value;
                nahimicAPOeffect.VoiceClarityState = isnahimicvoiceClarityState;
                OnPropertyChanged("IsNahimicvoiceClarityState");
                OnPropertyChanged("NahimicVoiceClarityOnOff");
                OnPropertyChanged("NahimicVoiceClarityColor");
            }
        }
        public int NahimicVoiceClarityGain
        {
            get { return nahimicVoiceClarityGain; }
            set
            {
                nahimicVoiceClarityGain = value;
                nahimicAPOeffect.VoiceClarityGain = nahimicVoiceClarityGain;
                OnPropertyChanged("NahimicVoiceClarityGain");
            }
        }
        public string NahimicVoiceClarityOnOff
        {
            get
            {
                if (isnahimicvoiceClarityState)
                {
                    return "ON";
                }
                else
                {
                    return "OFF";
                }
            }
        }

        /// <summary>
        /// Treble boost follows the same pattern as bass boost and voice clarity.
        /// </summary>
        public bool IsNahimicTrebleBoostState
        {
            get { return isnahimicTrebleBoostState; }
            set
            {
                isnahimicTrebleBoostState = value;
                nahimicAPOeffect.TrebleBoostState = isnahimicTrebleBoostState;
                OnPropertyChanged("IsNahimicTrebleBoostState");
                OnPropertyChanged("NahimictrebleBoostOnOff");
                OnPropertyChanged("NahimictrebleBoostColor");
            }
        }
        public int NahimicTrebleBoostGain
        {
            get { return nahimictrebleBoostGain; }
            set
            {
                nahimictrebleBoostGain = value;
                nahimicAPOeffect.TrebleBoostGain = nahimictrebleBoostGain;
                OnPropertyChanged("NahimicTrebleBoostGain");
            }
        }
        public string NahimictrebleBoostOnOff
        {
            get
            {
                if (isnahimicTrebleBoostState)
                {
                    return "ON";
                }
                else
                {
                    return "OFF";
                }
            }
        }

        /// <summary>
        /// Only the SOUND_DEVICE function shows this page. Other functions are ignored.
        /// </summary>
        public void OnActivated(object sender, Enumeration.ProductFunction pf)
        {
            if (pf == Enumeration.ProductFunction.SOUND_DEVICE)
                IsSoundDeviceVisible = true;
        }

        /// <summary>
        /// No apply step: settings are sent and saved as each property changes.
        /// </summary>
        public void OnApply(object sender, Enumeration.ProductFunction pf)
        {
        }

        /// <summary>
        /// Hides the page when the SOUND_DEVICE function is left.
        /// </summary>
        public void OnDeactivated(object sender, Enumeration.ProductFunction pf)
        {
            if (pf == Enumeration.ProductFunction.SOUND_DEVICE)
                IsSoundDeviceVisible = false;
        }

        /// <summary>
        /// No action here. The constructor applies the first-run and upgrade defaults.
        /// </summary>
        public void OnDefault(object sender, Enumeration.ProductFunction pf)
        {
        }

        /// <summary>
        /// Nothing to load, because the constructor has already read the saved settings.
        /// </summary>
        public void OnLoad(object sender, Enumeration.ProductFunction pf)
        {
        }

        /// <summary>
        /// The APO global states are turned off on suspend and back on at resume. The per-effect
        /// flags are left untouched.
        /// </summary>
        public void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                nahimicAPOeffect.RenderGlobalState = false;
                nahimicAPOeffect.CaptureGlobalState = false;
            }

            if (e.Mode == PowerModes.Resume)
            {
                // Only a resume is traced. Suspend changes the states silently.
                Trace.WriteLine(DateTime.Now + " : Power Resume S3 or S4");

                nahimicAPOeffect.RenderGlobalState = true;
                nahimicAPOeffect.CaptureGlobalState = true;
            }
        }

        /// <summary>
        /// Profile selection has no effect on this page.
        /// </summary>
        public void OnProfile(object sender, int index)
        {

        }

        public void OnProfileDelete(object sender, int index)
        {
        }

        public void OnProfileSave(object sender, int index)
        {
        }

        /// <summary>
        /// Each setter saves at once, so nothing is left to save here.
        /// </summary>
        public void OnSave(object sender, Enumeration.ProductFunction pf)
        {
        }

        /// <summary>
        /// Switch functions have no effect on this page.
        /// </summary>
        public void OnSwitch(object sender, Enumeration.SwitchFunction sf)
        {
        }

        /// <summary>
        /// Values must match the APO's reverb filter numbers, because IsNahimicReverb compares them
        /// with NahimicReverbFilter.
        /// </summary>
        enum ReverbFilter
        {
            /// <summary>
            /// Studio is 0, and the remaining members follow in order as 1 to 5.
            /// </summary>
            Studio = 0,
            Theater,
            Live,
            Cave,
            Church,
            Stadium
        }

        /// <summary>
        /// Values must match the APO's smart volume loudness numbers, because the compressor
        /// getters compare them with NahimicCompressorFilter.
        /// </summary>
        enum SmartVolumeFilter
        {
            /// <summary>
            /// The values are given explicitly, so reordering the members would not change their
            /// numbers.
            /// </summary>
            Louder = 0,
            Balanced = 1,
            Softer = 2
        }
    }
}
