/*
 * Exposes the Nahimic SDK's headset effects as bool, float and enum properties. Each read or write
 * goes to one IHeadsetEffects object. The effects are the render and capture master switches,
 * smart volume, voice clarity, bass and treble boost, reverb, surround, upmix, noise reduction and
 * the volume stabilizer. The constructor reads inst.ini and may probe the SDK once to set
 * NahimicSDKStatus. That flag gates nothing here: every property calls the SDK whether the probe
 * was skipped, failed or succeeded, so a caller that cares must check the flag itself. Two int
 * helpers turn indices into the loudness and reverb enums, and two enum-listing properties supply
 * the choices those indices point into.
 */
using MyNetLibrary.Class;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using NahimicAPI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace Library.Model
{
    /// <summary>
    /// Thin wrapper over the Nahimic headset effects. Every property calls the SDK on each read or
    /// write, and nothing is cached. Most accessors catch SDK errors, trace them and carry on, so a
    /// getter returns false, 0 or the default enum value on failure.
    /// </summary>
    class NahimicAPOModel
    {
        /// <summary>
        /// Created by the field initializer, which runs before the constructor body and outside its
        /// try. An exception from this construction therefore escapes object creation instead of
        /// reaching the probe's catch and message box. The object is built whatever the ini value
        /// is.
        /// </summary>
        private readonly IHeadsetEffects _headsetEffects = new HeadsetEffects();
        private readonly Lazy<Dictionary<EqualizerBands, float>> _equalizerBandGains;
        IniManager iniManager;
        /// <summary>
        /// Defaults to false. The only assignment in the class is the one in the constructor that
        /// runs after the probe returns.
        /// </summary>
        bool _nahimicSDKStatus;

        /// <summary>
        /// Each new instance rereads inst.ini and repeats the probe, so with a failing SDK the
        /// message box appears once for every instance created.
        /// </summary>
        public NahimicAPOModel()
        {
            // inst.ini is read from the program's own folder, whatever the working directory.
            iniManager = new IniManager(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "inst.ini"));
            // The SDK probe runs only when the ini value is "1". Any other value, or a missing
            // key, leaves NahimicSDKStatus false and shows no message.
            if (iniManager.ReadIniFile("Nahimic", "inst", "0") == "1")
            {
                // The catch takes no exception variable, so the error's type and text are dropped,
                // and the message box shows the same fixed text whatever went wrong.
                try
                {
                    // Used only as a probe. The result is ignored, and only a call that does not
                    // throw sets the status.
                    _headsetEffects.GetRenderState();

                    _nahimicSDKStatus = true;
                }
                catch
                {

                    // Modal and shown from the constructor, so it blocks the thread that creates
                    // the model until dismissed.
                    MessageBox.Show("Contoso NU audio init error . Please reinstall Contoso NU Audio driver. Error Code = [0x0001]", "Contoso NU Audio", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }

        }

        /// <summary>
        /// True only after a successful probe in the constructor. Nothing shown changes it
        /// afterwards.
        /// </summary>
        public bool NahimicSDKStatus
        {
            get
            {
                return _nahimicSDKStatus;
            }

            set
            {

            }
        }

        /// <summary>
        /// Master switch for the render side, paired with CaptureGlobalState for capture. Because
        /// reads go straight to the SDK, a state changed outside this object shows up on the next
        /// read.
        /// </summary>
        public bool RenderGlobalState
        {
            get
            {
                // On error the getter reports false, the same as a real "off", so callers cannot
                // tell the two apart.
                var b = false;
                try
                {
                    b = _headsetEffects.GetRenderState();
                }
                catch
                {
                    // No catch in the class binds the exception, so each trace line carries only
                    // its fixed text and nothing about the failure itself.
                    System.Diagnostics.Trace.WriteLine("Get : RenderGlobalState = error : RenderGlobalState");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetRenderState(value);
                }
                catch
                {
                    // Failures are only traced. The caller gets no exception and has no return
                    // value to check.
                    System.Diagnostics.Trace.WriteLine("Set : RenderGlobalState = error : {0}", value.ToString());
                }

            }
        }

        /// <summary>
        /// Same shape as RenderGlobalState, with separate SDK calls, so the capture and render
        /// switches can be set independently.
        /// </summary>
        public bool CaptureGlobalState
        {
            get
            {
                var b = false;

                try
                {
                    b = _headsetEffects.GetCaptureState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : CaptureGlobalState = error");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetCaptureState(value);
                }
                catch
                {
                    // Trace.WriteLine(string, string) takes its second argument as a category, not
                    // a format argument. This line therefore writes the text with {0} left in it
                    // and the value as the category label.
                    System.Diagnostics.Trace.WriteLine("Set : CaptureGlobalState = {0}", value.ToString());
                }

            }
        }

        /// <summary>
        /// The on/off switch, loudness preset and gain of smart volume are three separate
        /// properties, each with its own SDK get and set calls.
        /// </summary>
        public bool SmartVolumeState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetSmartVolumeState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : SmartVolumeState ");
                }

                return b;
            }
            set
            {
                try
                {
                    _headsetEffects.SetSmartVolumeState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : SmartVolumeState ");
                }

            }
        }

        /// <summary>
        /// Enum.GetValues builds a fresh array on every read, and Cast is lazy, so each enumeration
        /// of the result walks that array again.
        /// </summary>
        public IEnumerable<SmartVolumeLoudness> SmartVolumeLoudnessList
        {
            get
            {
                // Enum.GetValues orders values by numeric value, not by declaration order. A list
                // index therefore equals the int taken by MySetSmartVolume only when the values
                // run 0, 1, 2 and so on.
                return Enum.GetValues(typeof(SmartVolumeLoudness)).Cast<SmartVolumeLoudness>();
            }
        }

        /// <summary>
        /// The property shares its name with its enum type. Inside this class C# resolves each use
        /// of the name by context: as the type in casts and typeof, and as this property in
        /// assignments.
        /// </summary>
        public SmartVolumeLoudness SmartVolumeLoudness
        {
            get
            {
                // On error this returns the enum value with numeric 0.
                var b = default(SmartVolumeLoudness);
                try
                {
                    b = _headsetEffects.GetSmartVolumeLoudness();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : SmartVolumeLoudness ");
                }

                return b;
            }
            set
            {
                try
                {
                    _headsetEffects.SetSmartVolumeLoudness(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : SmartVolumeLoudness ");
                }

            }
        }

        /// <summary>
        /// Example: MySetSmartVolume(1) assigns the loudness value whose numeric value is 1,
        /// whatever its name.
        /// </summary>
        public void MySetSmartVolume(int iFilter)
        {
            // There is no range check: any int is cast and passed on, even one with no named
            // value. SDK errors are caught by the property setter.
            SmartVolumeLoudness = (SmartVolumeLoudness)iFilter;
        }

        /// <summary>
        /// The gain is passed to and from the SDK as a float with no scaling or clamping, so its
        /// range is whatever the SDK accepts.
        /// </summary>
        public float SmartVolumeGain
        {
            get
            {
                // On error this returns 0, which is indistinguishable from a real gain of 0.
                var b = 0f;
                try
                {
                    b = _headsetEffects.GetSmartVolumeGain();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : SmartVolumeGain ");
                }

                return b;
            }
            set
            {

                try
                {
                    _headsetEffects.SetSmartVolumeGain(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : SmartVolumeGain ");
                }

            }
        }

        /// <summary>
        /// Voice clarity, bass boost, treble boost and reverb each pair a bool switch with a float
        /// gain. Noise reduction and the volume stabilizer pair a switch with a float level.
        /// Surround and upmix have only a switch.
        /// </summary>
        public bool VoiceClarityState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetVoiceClarityState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : VoiceClarityState");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetVoiceClarityState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : VoiceClarityState");
                }

            }
        }

        public float VoiceClarityGain
        {
            get
            {
                var b = 0f;
                try
                {
                    b = _headsetEffects.GetVoiceClarityGain();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : VoiceClarityGain");
                }

                return b;
            }

            // No copy of the written value is kept. After a failed write, the next read returns
            // whatever the SDK reports, not the value that was assigned.
            set
            {
                try
                {
                    _headsetEffects.SetVoiceClarityGain(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : VoiceClarityGain");
                }

            }

        }

        public bool BassBoostState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetBassBoostState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : BassBoostState");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetBassBoostState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : BassBoostState");
                }

            }
        }

        /// <summary>
        /// Bass boost follows the same switch-and-gain shape as voice clarity, through its own pair
        /// of SDK calls.
        /// </summary>
        public float BassBoostGain
        {
            get
            {
                var b = 0f;
                try
                {
                    b = _headsetEffects.GetBassBoostGain();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : BassBoostGain");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetBassBoostGain(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : BassBoostGain");
                }

            }
        }

        public bool TrebleBoostState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetTrebleBoostState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : TrebleBoostState");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetTrebleBoostState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : TrebleBoostState");
                }

            }
        }

        /// <summary>
        /// Treble boost gain is forwarded unchanged in both directions, like the bass boost gain.
        /// </summary>
        public float TrebleBoostGain
        {
            get
            {
                var b = 0f;
                try
                {
                    b = _headsetEffects.GetTrebleBoostGain();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : TrebleBoostGain");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetTrebleBoostGain(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : TrebleBoostGain");
                }

            }
        }

        public bool ReverbState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetReverbState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : ReverbState");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetReverbState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : ReverbState");
                }

            }
        }

        /// <summary>
        /// These are the choices that the int passed to MySetReverbFilter is meant to index.
        /// </summary>
        public IEnumerable<ReverbFilter> ReverbFilters
        {
            get
            {
                // Same numeric ordering as SmartVolumeLoudnessList.
                return Enum.GetValues(typeof(ReverbFilter)).Cast<ReverbFilter>();
            }
        }

        public ReverbFilter ReverbFilter
        {
            get
            {
                // Unlike most getters here, this one has no try/catch, so SDK exceptions reach the
                // caller.
                return _headsetEffects.GetReverbFilter();
            }

            set
            {
                try
                {
                    // The setter catches and traces, so a failed write is silent while a failed
                    // read of this same property throws.
                    _headsetEffects.SetReverbFilter(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : ReverbFilter");
                }

            }
        }

        /// <summary>
        /// Example: MySetReverbFilter(3) writes the ReverbFilter value whose numeric value is 3.
        /// That is the fourth entry of ReverbFilters only when the values run 0, 1, 2, 3.
        /// </summary>
        public void MySetReverbFilter(int iFilter)
        {
            // Same unchecked int cast as MySetSmartVolume. The setter catches SDK errors.
            ReverbFilter = (ReverbFilter)iFilter;
        }

        /// <summary>
        /// Reverb gain is a separate SDK value from the reverb switch and filter, so changing the
        /// filter does not touch the gain here.
        /// </summary>
        public float ReverbGain
        {
            get
            {
                var b = 0f;
                try
                {
                    b = _headsetEffects.GetReverbGain();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : ReverbGain");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetReverbGain(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : ReverbGain");
                }

            }

        }

        /// <summary>
        /// Surround and upmix are read and written through separate SDK calls. Unlike UpmixState,
        /// these accessors catch and trace errors.
        /// </summary>
        public bool SurroundState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetSurroundState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : SurroundState");
                }
                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetSurroundState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : SurroundState");
                }

            }
        }

        public bool UpmixState
        {
            get
            {
                // Neither accessor has a try/catch, so SDK exceptions reach the caller, including
                // during data binding.
                return _headsetEffects.GetUpmixState();
            }

            set
            {
                _headsetEffects.SetUpmixState(value);
            }
        }

        /// <summary>
        /// Another bool switch with the usual false-on-error read. Its strength is set through
        /// NoiseReductionLevel, not through a gain.
        /// </summary>
        public bool NoiseReductionState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetNoiseReductionState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : NoiseReductionState");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetNoiseReductionState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : NoiseReductionState");
                }

            }
        }

        public float NoiseReductionLevel
        {
            get
            {
                var b = 0f;
                try
                {
                    // The reported level is the SDK level, as the setter passes it through. If the
                    // call throws, 0 is returned.
                    b = _headsetEffects.GetNoiseReductionLevel();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : NoiseReductionLevel");
                }

                return b;
            }

            set
            {
                try
                {
                    // No range check is made here: any float, including a negative value or NaN,
                    // goes straight to the SDK.
                    _headsetEffects.SetNoiseReductionLevel(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : NoiseReductionLevel");
                }

            }
        }

        /// <summary>
        /// Same switch-and-level shape as noise reduction, with its own SDK calls.
        /// </summary>
        public bool VolumeStabilizerState
        {
            get
            {
                var b = false;
                try
                {
                    b = _headsetEffects.GetVolumeStabilizerState();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : VolumeStabilizerState");
                }

                return b;
            }

            set
            {
                try
                {
                    _headsetEffects.SetVolumeStabilizerState(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : VolumeStabilizerState");
                }

            }
        }

        public float VolumeStabilizerLevel
        {
            get
            {
                var b = 0f;
                try
                {
                    // Same 0-on-error result as NoiseReductionLevel.
                    b = _headsetEffects.GetVolumeStabilizerLevel();
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Get : VolumeStabilizerLevel");
                }

                return b;
            }

            set
            {
                try
                {
                    // As with the other setters, the value is not stored, so the next read of
                    // VolumeStabilizerLevel asks the SDK again.
                    _headsetEffects.SetVolumeStabilizerLevel(value);
                }
                catch
                {
                    System.Diagnostics.Trace.WriteLine("Set : VolumeStabilizerLevel");
                }

            }
        }

    }
}
