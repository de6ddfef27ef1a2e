/*
 * Tracks four Windows Core Audio endpoints of one sound card, picked by adapter name and form
 * factor: speaker, S/PDIF, mic and line-in. The constructor finds these endpoints and binds four
 * exports of a native library. It then caches each endpoint's mute state and percentage volumes,
 * subscribes to their volume callbacks, and starts a 100 ms peak-meter timer and a 300 ms ASIO
 * poll. Property setters push UI changes down to the devices, while device callbacks and the
 * IMMNotificationClient methods refresh the caches and raise events. Sample-rate changes go
 * through the native library, which copies the speaker's rate onto the other three endpoints.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System.Diagnostics;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Forms;

/*
 * MV780 使用
 */
namespace Library.Model
{

    /// <summary>
    /// Implements IMMNotificationClient so this same object can be registered with its own
    /// enumerator. The interface requires five callbacks, and the empty ones are kept only to
    /// satisfy it.
    /// </summary>
    public class AudioCoreModel : IMMNotificationClient
    {
        /// <summary>
        /// Holds the exact reference passed to RegisterEndpointNotificationCallback, so the
        /// finalizer unregisters the same object that was registered.
        /// </summary>
        private IMMNotificationClient notifyClient;
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the factory once even when threads race. The
        /// first read of Instance therefore builds the object, touches the devices and starts both
        /// timers on the calling thread.
        /// </summary>
        private static readonly Lazy<AudioCoreModel> _lazyInstance = new Lazy<AudioCoreModel>(() => new AudioCoreModel());

        /// <summary>
        /// Created during field initialization, before the constructor body runs. The same
        /// enumerator enumerates endpoints, reads the defaults, and registers and unregisters the
        /// notification callback.
        /// </summary>
        private MMDeviceEnumerator DevEnum = new MMDeviceEnumerator();

        /// <summary>
        /// _DevList keeps the last enumeration result. Each MMDevice slot holds the last enumerated
        /// endpoint whose form factor matched, or stays null when none did.
        /// </summary>
        private MMDeviceCollection _DevList;
        private MMDevice _deviceSPEAKER, _deviceSPDIF, _deviceMIC, _deviceLINE;
        /// <summary>
        /// These IDs are what the IMMNotificationClient callbacks compare against. They are filled
        /// only for slots that were matched during enumeration.
        /// </summary>
        private string _audioSpeakerID = "", _audioSpdifID = "", _audioMicID = "", _audioLineID = "";
        /// <summary>
        /// Scratch reference, reused while reading first the render default and then the capture
        /// default. It is not read outside Initialized.
        /// </summary>
        private MMDevice _deviceCurrent;

        /// <summary>
        /// Public backing field of the private BitPerSample property. It holds the bit depth
        /// reported by the native library for the speaker at startup.
        /// </summary>
        public int _bitPerSample;

        private bool _isAsioActive;
        /// <summary>
        /// Each enable flag starts true and is changed only for an endpoint that was found, or when
        /// a state callback reports a matching ID. A slot with no endpoint therefore keeps
        /// reporting enabled.
        /// </summary>
        private bool isSpeakerEnable = true, isSpdifEnable = true, isMicEnable = true, isLineEnable = true;
        /// <summary>
        /// Default-device flags for the Console role. At most one render flag and one capture flag
        /// is set by OnDefaultDeviceChanged, which clears the other one in each pair.
        /// </summary>
        private bool isDefRenderSpeaker, isDefRenderSPDIF, isDefCaptureMIC, isDefCaptureLine;
        private bool isSpeakerMuted, isSPDIFMuted, isMICMuted, isLineMuted;
        /// <summary>
        /// All volume fields are whole percentages, converted to and from the 0..1 scalars that the
        /// Core Audio API uses.
        /// </summary>
        private int speakerVolume, speakerVolume_L, speakerVolume_R;
        private int spdifVolume, spdifVolume_L, spdifVolume_R;
        private int micVolume;
        private int lineVolume, lineVolume_L, lineVolume_R;

        /// <summary>
        /// Numbered like the Windows EndpointFormFactor values returned for
        /// PKEY_AudioEndpoint_FormFactor. Only Speakers, LineLevel, Microphone and SPDIF change
        /// anything in this class.
        /// </summary>
        public enum Audiodevice : uint
        {
            RemoteNetworkDevice = 0, //遠端網路裝置
            Speakers = 1, //喇叭連接了DAC解碼硬體  (Analog)
            LineLevel = 2,
            Headphones = 3, //連接到設備上耳機插孔的類比輸出。    (Analog)
            Microphone = 4, //連接到LINE-IN的類比輸入
            Headset = 5, //連接到電話的類比輸入
            Handset = 6, //連接到電話的類比輸入
            UnknownDigitalPassthrough = 7, //未知數位信號通路
            SPDIF = 8, //生產者所提供的S/PDIF 音訊連接器
            HDMI = 9, //生產者所提供的HDMI音訊連接器
            UnknownFormFactor = 10, //未知數
        }

        /// <summary>
        /// Signatures of the exports bound at runtime. Each one must match the native function
        /// exactly in calling convention and parameters, because a mismatch is not detected when
        /// the delegate is built.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void SetDefaultAudio(string deviceID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate ulong GetSampleRate(string deviceID);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void SetSampleRate(string deviceID, string Channel, string Bit, string samplerate);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int GetSampleRateBit(string deviceID);

        /// <summary>
        /// These static delegates are assigned only when the native library loads and every export
        /// is found. Until then they are null, so any call through them throws.
        /// </summary>
        private static GetSampleRate _myAudioSampleRate;
        private static GetSampleRateBit _myAudioBit;
        private static SetSampleRate _mySampleRate;
        private static SetDefaultAudio _myDevice;

        /// <summary>
        /// A zero handle means the library is not loaded. The check in Initialized uses it to avoid
        /// loading the library a second time on this instance.
        /// </summary>
        private IntPtr _unDocPolicyConfigDLL = IntPtr.Zero;
        /// <summary>
        /// Holds the export address most recently returned by GetProcAddress. It is overwritten for
        /// each export while the delegates are bound.
        /// </summary>
        private IntPtr _unDocPolicyConfigDLLAddress = IntPtr.Zero;

        [DllImport("kernel32.dll", EntryPoint = "WinExec")]
        public static extern int WinExec(string programPath, int operType);
        [DllImport("shell32.dll")]
        public static extern int ShellExecute(IntPtr hwnd, StringBuilder lpszOp, StringBuilder lpszFile, 
            StringBuilder lpszParams, StringBuilder lpszDir, int FsShowCmd);

        /// <summary>
        /// LoadLibrary returns zero when the file cannot be found or loaded. That result is what
        /// the check in Initialized tests.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr lib);
        /// <summary>
        /// GetProcAddress returns zero for a missing export. Marshal.GetDelegateForFunctionPointer
        /// then throws an ArgumentNullException, which escapes the constructor.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr lib, string funcname);

        /// <summary>
        /// Every consumer is meant to share this one object, because it owns the notification
        /// registration and both timers.
        /// </summary>
        public static AudioCoreModel Instance { get { return _lazyInstance.Value; } }

        /// <summary>
        /// Drives _timer_Tick, which reads the peak meters and raises the peak events.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Drives _timer_Tick_ASIO, which polls the ASIO model and updates IsAsioActive.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _timer_ASIO = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Read during field initialization, so AudioASIOModel's own instance already exists before
        /// this constructor's body runs.
        /// </summary>
        AudioASIOModel AudioASIO = AudioASIOModel.Instance;  

        /// <summary>
        /// The OS version is checked before Initialized runs. Version 6.1 sets IsWindows7, and both
        /// 6.2 and 6.3 set IsWindows81. The notification callback is registered last, after the
        /// device fields are filled.
        /// </summary>
        public AudioCoreModel()
        {
            OperatingSystem os = Environment.OSVersion;
            // Any other version leaves both flags false. Environment.OSVersion can also report 6.2
            // on later Windows when the application manifest does not declare them, which would
            // set IsWindows81.
            if ((os.Version.Major == 6) && (os.Version.Minor == 1)) { IsWindows7 = true; }
            else if ((os.Version.Major == 6) && (os.Version.Minor == 2)) { IsWindows81 = true; }
            else if ((os.Version.Major == 6) && (os.Version.Minor == 3)) { IsWindows81 = true; }
            Initialized();
            notifyClient = this;
            // From here on the system can call the IMMNotificationClient methods. Core Audio
            // delivers these on its own threads, not on the dispatcher thread.
            DevEnum.RegisterEndpointNotificationCallback(notifyClient);
        }
        /// <summary>
        /// Unregistering can throw once COM objects are already gone during finalization. The empty
        /// catch keeps the finalizer from failing.
        /// </summary>
        ~AudioCoreModel()
        {
            try
            {
                DevEnum.UnregisterEndpointNotificationCallback(notifyClient);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Private wrapper around the public _bitPerSample field. It is written once, at startup,
        /// from the native bit-depth query.
        /// </summary>
        private int BitPerSample
        {
            get { return _bitPerSample; }
            set { _bitPerSample = value; }
        }

        /// <summary>
        /// Finds the endpoints of this card and reads their starting state. The order matters.
        /// Endpoint discovery must come before the native library is bound, and the library must be
        /// bound before the speaker block calls _myAudioBit and _myAudioSampleRate.
        /// </summary>
        private void Initialized()
        {
            // Disabled endpoints are enumerated as well, so a disabled output still gets a handle
            // and a volume callback and can be tracked when it is re-enabled.
            _DevList = DevEnum.EnumerateAudioEndPoints(DataFlow.All, DeviceState.Active | DeviceState.Disabled);
            // Overwritten on each pass through the loop. Only the adapter-level name matters for
            // matching.
            string name = "";

            for (int i = 0; i < _DevList.Count; i++)
            {
                string fname = _DevList[i].FriendlyName.ToString();
                // DeviceFriendlyName is the adapter's name, which every endpoint of one card
                // shares. FriendlyName names the single endpoint, and the match below uses only
                // the adapter name.
                name = _DevList[i].DeviceFriendlyName.ToString();

                // Only endpoints whose device friendly name contains "NU Audio" are considered. If
                // several endpoints share a form factor, the last one enumerated wins.
                if (((name != null) && name.IndexOf("NU Audio") >= 0))
                {
                    // The form factor is found by walking the property store and comparing keys.
                    // An endpoint whose store lacks this key is never assigned to a slot.
                    PropertyKey key = PropertyKeys.PKEY_AudioEndpoint_FormFactor;
                    PropertyStore ps = _DevList[i].Properties;

                    for (int n = 0; n < ps.Count; n++)
                    {
                        PropertyKey key1 = ps.Get(n);

                        if (key1.Equals(key))
                        {
                            // The form factor is compared as a uint against Audiodevice. Speakers
                            // maps to the speaker field, SPDIF to S/PDIF, Microphone to the mic
                            // and LineLevel to line-in. Every other form factor is ignored.
                            uint formFactor = (uint)ps.GetValue(n).Value;

                            // These are separate ifs rather than an else chain. Since one form
                            // factor value can equal only one enum member, each endpoint lands in
                            // at most one slot; a value of 8 fills the S/PDIF slot.
                            if (formFactor == (uint)Audiodevice.Speakers)
                            {
                                _deviceSPEAKER = _DevList[i];
                                _audioSpeakerID = _DevList[i].ID;
                            }
                            if (formFactor == (uint)Audiodevice.SPDIF)
                            {
                                _deviceSPDIF = _DevList[i];
                                _audioSpdifID = _DevList[i].ID;
                            }
                            if (formFactor == (uint)Audiodevice.Microphone)
                            {
                                _deviceMIC = _DevList[i];
                                _audioMicID = _DevList[i].ID;
                            }
                            if (formFactor == (uint)Audiodevice.LineLevel)
                            {
                                _deviceLINE = _DevList[i];
                                _audioLineID = _DevList[i].ID;
                            }
                        }
                    }
                }
            }

            // The DLL is loaded by its full path in the program's own folder, whatever the working
            // directory. Without it the handle stays zero, all four delegates stay null, and any
            // later rate or default-device call throws.
            string path = AppDomain.CurrentDomain.BaseDirectory;
            if (_unDocPolicyConfigDLL == IntPtr.Zero)
            {
                // Path.Combine joins the base directory and the file name, so the library next to
                // the executable is loaded rather than one found through the search path.
                _unDocPolicyConfigDLL = LoadLibrary(System.IO.Path.Combine(path, "NUAudio.dll"));
                // When loading fails, nothing here reports it. The only sign is that the four
                // delegates remain null.
                if (_unDocPolicyConfigDLL != IntPtr.Zero)
                {
                    // A single address variable is reused for each export. Each delegate has to be
                    // built right after its own GetProcAddress call.
                    _unDocPolicyConfigDLLAddress = GetProcAddress(_unDocPolicyConfigDLL, "SetDefaultAudio");
                    _myDevice = (SetDefaultAudio)Marshal.GetDelegateForFunctionPointer(
                                                _unDocPolicyConfigDLLAddress, typeof(SetDefaultAudio));

                    _unDocPolicyConfigDLLAddress = GetProcAddress(_unDocPolicyConfigDLL, "SetSampleRate");
                    _mySampleRate = (SetSampleRate)Marshal.GetDelegateForFunctionPointer(
                                                _unDocPolicyConfigDLLAddress, typeof(SetSampleRate));

                    _unDocPolicyConfigDLLAddress = GetProcAddress(_unDocPolicyConfigDLL, "GetSampleRateBit");
                    _myAudioBit = (GetSampleRateBit)Marshal.GetDelegateForFunctionPointer(
                                                _unDocPolicyConfigDLLAddress, typeof(GetSampleRateBit));

                    _unDocPolicyConfigDLLAddress = GetProcAddress(_unDocPolicyConfigDLL, "GetSampleRate");
                    _myAudioSampleRate = (GetSampleRate)Marshal.GetDelegateForFunctionPointer(
                                                _unDocPolicyConfigDLLAddress, typeof(GetSampleRate));
                }
            }

            // The device states read here came from an enumeration that included only Active and
            // Disabled endpoints, so normally one of the two branches runs.
            if (_deviceSPEAKER != null)
            {
                if (_deviceSPEAKER.State == DeviceState.Active)
                {
                    isSpeakerMuted = _deviceSPEAKER.AudioEndpointVolume.Mute;
                    // Volumes are kept as whole percentages. The 0..1 scalar times 100, rounded by
                    // Convert.ToInt32: 0.456 becomes 46.
                    speakerVolume = Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                    // Channels 0 and 1 are read as left and right. This assumes the endpoint has
                    // at least two channels. The mic reads only its master level.
                    speakerVolume_L = Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);   //聲音左聲道
                    speakerVolume_R = Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);   //聲音右聲道
                    // The handler reads channels 0 and 1 from _deviceSPEAKER on every
                    // notification, so it depends on this slot having at least two channels.
                    _deviceSPEAKER.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnVolumeNotification);
                    // The speaker's current bit depth becomes SetSampleBit. That value then
                    // decides which table SetSampleRateDLL uses for the other endpoints.
                    BitPerSample = _myAudioBit(_deviceSPEAKER.ID);
                    SetSampleBit = BitPerSample;

                    // This assigns the field, not the SetSampleRateDLL property, so reading the
                    // rate at startup does not reprogram any endpoint.
                    setSampleRateDLL = _myAudioSampleRate(_deviceSPEAKER.ID);
                    // Set explicitly even though the field already starts true, so the flag
                    // reflects the state actually observed.
                    IsSpeakerEnable = true;
                }
                else if (_deviceSPEAKER.State == DeviceState.Disabled)
                {
                    // Disabled endpoints still subscribe to volume notifications, but their cached
                    // volume and mute keep their defaults of zero and false until the device
                    // becomes active.
                    _deviceSPEAKER.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnVolumeNotification);
                    IsSpeakerEnable = false;
                }
            }

            // S/PDIF follows the same pattern as the speaker, but it does not query the bit depth
            // or the sample rate. Only the speaker feeds those values.
            if (_deviceSPDIF != null)
            {
                if (_deviceSPDIF.State == DeviceState.Active)
                {
                    isSPDIFMuted = _deviceSPDIF.AudioEndpointVolume.Mute;
                    spdifVolume = Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                    spdifVolume_L = Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);   //聲音左聲道
                    spdifVolume_R = Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);   //聲音右聲道

                    _deviceSPDIF.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnSPDIFVolumeNotification);
                    IsSpdifEnable = true;
                }
                else if (_deviceSPDIF.State == DeviceState.Disabled)
                {
                    _deviceSPDIF.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnSPDIFVolumeNotification);
                    IsSpdifEnable = false;
                }
            }

            // The mic caches only mute and master volume. Its handler likewise tracks no
            // per-channel levels.
            if (_deviceMIC != null)
            {
                if (_deviceMIC.State == DeviceState.Active)
                {
                    isMICMuted = _deviceMIC.AudioEndpointVolume.Mute;
                    micVolume = Convert.ToInt32(_deviceMIC.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                    _deviceMIC.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnMICVolumeNotification);
                    IsMicEnable = true;
                }
                else if (_deviceMIC.State == DeviceState.Disabled)
                {
                    _deviceMIC.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnMICVolumeNotification);
                    IsMicEnable = false;
                }
            }

            // Line-in caches mute, master, left and right, like the speaker. It relies on channels
            // 0 and 1 existing.
            if (_deviceLINE != null)
            {
                if (_deviceLINE.State == DeviceState.Active)
                {
                    isLineMuted = _deviceLINE.AudioEndpointVolume.Mute;
                    lineVolume = Convert.ToInt32(_deviceLINE.AudioEndpointVolume.MasterVolumeLevelScalar * 100);
                    lineVolume_L = Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);   //聲音左聲道
                    lineVolume_R = Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);   //聲音右聲道
                    _deviceLINE.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnLINEVolumeNotification);
                    IsLineEnable = true;
                }
                else if (_deviceLINE.State == DeviceState.Disabled)
                {
                    _deviceLINE.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(
                                                                        AudioEndpointVolume_OnLINEVolumeNotification);
                    IsLineEnable = false;
                }
            }

            // GetDefaultAudioEndpoint is only called when at least one active endpoint exists in
            // that direction. When the direction has none, the default flags stay false.
            if (DevEnum.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active).Count > 0)
            {
                // Uses the Console role, the same role OnDefaultDeviceChanged later filters on, so
                // startup and runtime agree on which default they track.
                _deviceCurrent = DevEnum.GetDefaultAudioEndpoint(DataFlow.Render, Role.Console);
                if (_deviceCurrent != null)
                {
                    // Speaker is checked before S/PDIF, and only one flag can be set, since one ID
                    // can match only one slot.
                    if ((_deviceSPEAKER != null) && (_deviceCurrent.ID == _deviceSPEAKER.ID))
                    { isDefRenderSpeaker = true; }
                    else if ((_deviceSPDIF != null) && (_deviceCurrent.ID == _deviceSPDIF.ID))
                    { isDefRenderSPDIF = true; }
                }
            }
            if (DevEnum.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).Count > 0)
            {
                // For capture, the mic is checked before line-in. When the default belongs to
                // another card, both capture flags stay false.
                _deviceCurrent = DevEnum.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Console);
                if (_deviceCurrent != null)
                {
                    if ((_deviceMIC != null) && (_deviceCurrent.ID == _deviceMIC.ID))
                    { isDefCaptureMIC = true; }
                    else if ((_deviceLINE != null) && (_deviceCurrent.ID == _deviceLINE.ID))
                    { isDefCaptureLine = true; }
                }
            }

            // The 100 ms peak meter and the 300 ms ASIO poll both run on DispatcherTimer. They
            // tick on the thread that built the singleton, which needs a running dispatcher.
            _timer.Interval = TimeSpan.FromMilliseconds(100);
            // The handler reads every non-null slot, including a disabled one; any read failure is
            // left to its catch.
            _timer.Tick += _timer_Tick;
            _timer.Start();

            //4ASIO
            _timer_ASIO.Interval = TimeSpan.FromMilliseconds(300); // 0.1 * 3
            // The ASIO poll runs three times less often than the peak meter, on the same
            // dispatcher.
            _timer_ASIO.Tick += _timer_Tick_ASIO;
            _timer_ASIO.Start();

        }

        /// <summary>
        /// Polls the ASIO model every 300 ms. Any count of active clients other than zero marks
        /// ASIO as active.
        /// </summary>
        private void _timer_Tick_ASIO(object sender, EventArgs e)
        {
            // The ASIO buffer state is refreshed before ActiveAsioClients is read, so the count
            // reflects this tick's state and not the previous one.
            AudioASIO.getASIOBuffer();
            if (AudioASIO.ActiveAsioClients == 0)
            {
                // This goes through the property, so only a change from true to false has any side
                // effect.
                IsAsioActive = false;
            }
            else
            {
                IsAsioActive = true;
            }

        }

        public bool IsAsioActive
        {
            get { return _isAsioActive; }
            // The rate is re-applied only on a true-to-false change. The ASIO timer writes this
            // property every 300 ms, so without the equality guard the hardware would be
            // reprogrammed on every tick.
            set
            {
                if (_isAsioActive != value)
                {
                    _isAsioActive = value;
                    if (_isAsioActive == false)
                    {
                        // Assigning the property, not the field, runs the whole native rate
                        // sequence with the rate that was last stored.
                        SetSampleRateDLL = setSampleRateDLL;  //from spectral
                    }
                }
            }
        }

        /// <summary>
        /// The enable flags only record state. Setting one neither enables nor disables the device,
        /// and it raises no event.
        /// </summary>
        public bool IsSpeakerEnable
        {
            set { isSpeakerEnable = value; }
            get { return isSpeakerEnable; }
        }
        public bool IsSpdifEnable
        {
            set { isSpdifEnable = value; }
            get { return isSpdifEnable; }
        }
        public bool IsMicEnable
        {
            set { isMicEnable = value; }
            get { return isMicEnable; }
        }
        public bool IsLineEnable
        {
            set { isLineEnable = value; }
            get { return isLineEnable; }
        }

        /// <summary>
        /// Setting true makes this the system default through the native call. Setting false only
        /// clears the flag and does not pick another device. The call needs the device to exist and
        /// the library to be loaded.
        /// </summary>
        public bool IsDefRenderSpeaker
        {
            get { return isDefRenderSpeaker; }
            // Setting one render flag to true does not clear the other one directly.
            // OnDefaultDeviceChanged does that once the system reports the new default.
            set { isDefRenderSpeaker = value; if (value == true) { _myDevice(_deviceSPEAKER.ID); } }
        }
        public bool IsDefRenderSPDIF
        {
            get { return isDefRenderSPDIF; }
            set { isDefRenderSPDIF = value; if (value == true) { _myDevice(_deviceSPDIF.ID); } }
        }
        public bool IsDefCaptureMIC
        {
            get { return isDefCaptureMIC; }
            // Works like the render flags, but for capture. _myDevice receives the mic ID, and the
            // capture default changes once the native call takes effect.
            set { isDefCaptureMIC = value; if (value == true) { _myDevice(_deviceMIC.ID); } }
        }
        public bool IsDefCaptureLine
        {
            get { return isDefCaptureLine; }
            set { isDefCaptureLine = value; if (value == true) { _myDevice(_deviceLINE.ID); } }
        }

        /// <summary>
        /// Mute and master volume come from the notification data, but the left and right levels
        /// are read back from the device each time. An event is raised only for values whose
        /// rounded percentage changed. These notifications can arrive on a thread other than the UI
        /// thread.
        /// </summary>
        private void AudioEndpointVolume_OnVolumeNotification(AudioVolumeNotificationData data)
        {
            // Mute is compared first and then master. Each event fires independently, so a single
            // notification can raise up to four speaker events.
            if (isSpeakerMuted != data.Muted)
            {
                isSpeakerMuted = data.Muted;
                OnSpeakerMuted(new SpeakerMutedArgs(isSpeakerMuted));
            }
            // The data's master scalar is rounded the same way as the cache. With a cache of 46, a
            // data value of 0.46 also rounds to 46, so no event fires.
            if (speakerVolume != Convert.ToInt32(data.MasterVolume * 100))
            {
                speakerVolume = Convert.ToInt32(data.MasterVolume * 100);
                OnSpeakerVolumeChanged(new SpeakerVolumeArgs(speakerVolume));
            }

            // The channel levels are re-read here because the notification data carries master and
            // mute but is not used for per-channel values.
            if (speakerVolume_L != Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100))
            {
                speakerVolume_L = Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);
                OnSpeakerVolume_L_Changed(new SpeakerVolume_L_Args(speakerVolume_L));
            }
            if (speakerVolume_R != Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100))
            {
                speakerVolume_R = Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);
                OnSpeakerVolume_R_Changed(new SpeakerVolume_R_Args(speakerVolume_R));
            }
        }
        /// <summary>
        /// Same pattern as the speaker handler, but for the S/PDIF slot. The left and right values
        /// are read back from _deviceSPDIF.
        /// </summary>
        private void AudioEndpointVolume_OnSPDIFVolumeNotification(AudioVolumeNotificationData data)
        {
            if (isSPDIFMuted != data.Muted)
            {
                isSPDIFMuted = data.Muted;
                OnSPDIFMuted(new SPDIFMutedArgs(isSPDIFMuted));
            }
            if (spdifVolume != Convert.ToInt32(data.MasterVolume * 100))
            {
                spdifVolume = Convert.ToInt32(data.MasterVolume * 100);
                OnSPDIFVolumeChanged(new SPDIFVolumeArgs(spdifVolume));
            }

            if (spdifVolume_L != Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100))
            {
                spdifVolume_L = Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);
                OnSpdifVolume_L_Changed(new SPDIFVolume_L_Args(spdifVolume_L));
            }
            if (spdifVolume_R != Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100))
            {
                spdifVolume_R = Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);
                OnSpdifVolume_R_Changed(new SPDIFVolume_R_Args(spdifVolume_R));
            }
        }
        /// <summary>
        /// Only mute and master are tracked for the mic, matching what startup caches for it.
        /// </summary>
        private void AudioEndpointVolume_OnMICVolumeNotification(AudioVolumeNotificationData data)
        {
            if (isMICMuted != data.Muted)
            {
                isMICMuted = data.Muted;
                OnMICMuted(new MICMutedArgs(isMICMuted));
            }
            if (micVolume != Convert.ToInt32(data.MasterVolume * 100))
            {
                micVolume = Convert.ToInt32(data.MasterVolume * 100);
                OnMICVolumeChanged(new MICVolumeArgs(micVolume));
            }
        }
        /// <summary>
        /// Same pattern as the speaker handler, applied to line-in. The per-channel values come
        /// from _deviceLINE.
        /// </summary>
        private void AudioEndpointVolume_OnLINEVolumeNotification(AudioVolumeNotificationData data)
        {
            if (isLineMuted != data.Muted)
            {
                isLineMuted = data.Muted;
                OnLineMuted(new LineMutedArgs(isLineMuted));
            }
            if (lineVolume != Convert.ToInt32(data.MasterVolume * 100))
            {
                lineVolume = Convert.ToInt32(data.MasterVolume * 100);
                OnLINEVolumeChanged(new LINEVolumeArgs(lineVolume));
            }

            if (lineVolume_L != Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100))
            {
                lineVolume_L = Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);
                OnLINE_L_VolumeChanged(new LINEVolume_L_Args(lineVolume_L));
            }
            if (lineVolume_R != Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100))
            {
                lineVolume_R = Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);
                OnLINE_R_VolumeChanged(new LINEVolume_R_Args(lineVolume_R));
            }

        }

        /// <summary>
        /// Carries the new mute state in SpeakerMuted events. It is raised only from the device
        /// notification path, never from the IsSpeakerMuted setter.
        /// </summary>
        public class SpeakerMutedArgs : EventArgs
        {
            public bool Muted { get; private set; }
            public SpeakerMutedArgs(bool muted) { Muted = muted; }
        }
        public bool IsSpeakerMuted
        {
            get { return isSpeakerMuted; }
            // Setting this writes the value to the device. It raises no event itself; SpeakerMuted
            // fires when the device notification reports a mute state different from the cached
            // one, and because the cache is updated here first, a change made through this setter
            // is not reported back.
            set
            {
                if (isSpeakerMuted != value)
                {
                    isSpeakerMuted = value;
                    // With no speaker endpoint, the cached flag still changes, so the getter
                    // returns the value that was set even though no device was touched.
                    if (_deviceSPEAKER != null) { _deviceSPEAKER.AudioEndpointVolume.Mute = isSpeakerMuted; }

                }
            }
        }
        /// <summary>
        /// Raised on whatever thread delivers the volume notification. Subscribers that touch the
        /// UI have to marshal back themselves.
        /// </summary>
        public event EventHandler<SpeakerMutedArgs> SpeakerMuted;
        public void OnSpeakerMuted(SpeakerMutedArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = this.SpeakerMuted;
            if (handler != null)
            { handler(this, e); }
        }

        public class SPDIFMutedArgs : EventArgs
        {
            public bool Muted { get; private set; }
            public SPDIFMutedArgs(bool muted) { Muted = muted; }
        }
        public bool IsSPDIFMuted
        {
            get { return isSPDIFMuted; }
            set
            {
                // Like the speaker setter, this updates the cache before writing to the device, so
                // the resulting notification raises no SPDIFMuted event.
                if (isSPDIFMuted != value)
                {
                    isSPDIFMuted = value;
                    if (_deviceSPDIF != null) { _deviceSPDIF.AudioEndpointVolume.Mute = isSPDIFMuted; }

                }
            }
        }
        public event EventHandler<SPDIFMutedArgs> SPDIFMuted;
        public void OnSPDIFMuted(SPDIFMutedArgs e)
        {
            var handler = this.SPDIFMuted;
            if (handler != null)
            { handler(this, e); }
        }

        public class MICMutedArgs : EventArgs
        {
            public bool Muted { get; private set; }
            public MICMutedArgs(bool muted) { Muted = muted; }
        }
        public bool IsMICMuted
        {
            get { return isMICMuted; }
            set
            {
                // Same cache-first write as the other mute setters. Without a mic endpoint, only
                // the cached value changes.
                if (isMICMuted != value)
                {
                    isMICMuted = value;
                    if (_deviceMIC != null) { _deviceMIC.AudioEndpointVolume.Mute = isMICMuted; }
                }
            }
        }
        public event EventHandler<MICMutedArgs> MICMuted;
        public void OnMICMuted(MICMutedArgs e)
        {
            var handler = this.MICMuted;
            if (handler != null)
            { handler(this, e); }
        }

        public class LineMutedArgs : EventArgs
        {
            public bool Muted { get; private set; }
            public LineMutedArgs(bool muted) { Muted = muted; }
        }
        public bool IsLineMuted
        {
            get { return isLineMuted; }
            set
            {
                // Same cache-first write as the other mute setters. Without a line-in endpoint,
                // only the cached value changes.
                if (isLineMuted != value)
                {
                    isLineMuted = value;
                    if (_deviceLINE != null) { _deviceLINE.AudioEndpointVolume.Mute = isLineMuted; }
                }
            }
        }
        public event EventHandler<LineMutedArgs> LineMuted;
        public void OnLineMuted(LineMutedArgs e)
        {
            var handler = this.LineMuted;
            if (handler != null)
            { handler(this, e); }
        }


        /// <summary>
        /// Carries a master volume percentage in SpeakerVolumeChanged events, for example 46 for a
        /// scalar of 0.456.
        /// </summary>
        public class SpeakerVolumeArgs
        {
            public int Volume { get; private set; }
            public SpeakerVolumeArgs(int volume) { Volume = volume; }
        }
        public int SpeakerVolume
        {
            get { return speakerVolume; }
            set
            {
                if (speakerVolume != value)
                {
                    speakerVolume = value;
                    // A volume change made here updates the cache first, so the later device
                    // notification sees no difference and SpeakerVolumeChanged does not fire.
                    // Values are percentages: 50 is written as the scalar 0.5.
                    if (_deviceSPEAKER != null)
                    { _deviceSPEAKER.AudioEndpointVolume.MasterVolumeLevelScalar = (float)speakerVolume / 100; }
                }
            }
        }
        /// <summary>
        /// Raised only from the speaker volume notification, when the rounded master percentage
        /// differs from the cache.
        /// </summary>
        public event EventHandler<SpeakerVolumeArgs> SpeakerVolumeChanged;
        public void OnSpeakerVolumeChanged(SpeakerVolumeArgs e)
        {
            var handler = this.SpeakerVolumeChanged;
            if (handler != null)
            { handler(this, e); }
        }

        //聲音音量的左右聲道設定
        public class SpeakerVolume_L_Args
        {
            public int Volume { get; private set; }
            public SpeakerVolume_L_Args(int volume) { Volume = volume; }
        }
        public int SpeakerVolume_L
        {
            get { return speakerVolume_L; }
            set
            {
                // Unlike the master setter, this one has no equality guard, so it writes to the
                // device on every assignment. Channel 0 is taken to be left.
                Trace.WriteLine(DateTime.Now + " : SpeakerVolume_L : " + value.ToString());
                speakerVolume_L = value;
                if (_deviceSPEAKER != null)
                { _deviceSPEAKER.AudioEndpointVolume.Channels[0].VolumeLevelScalar = (float)speakerVolume_L / 100; }
            }
        }
        public class SpeakerVolume_R_Args
        {
            public int Volume { get; private set; }
            public SpeakerVolume_R_Args(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Like the left setter, this has no equality guard. It writes channel 1 on every
        /// assignment, and a value of 75 becomes the scalar 0.75.
        /// </summary>
        public int SpeakerVolume_R
        {
            get { return speakerVolume_R; }
            set
            {
                Trace.WriteLine(DateTime.Now + " : SpeakerVolume_R : " + value.ToString());
                speakerVolume_R = value;
                if (_deviceSPEAKER != null)
                { _deviceSPEAKER.AudioEndpointVolume.Channels[1].VolumeLevelScalar = (float)speakerVolume_R / 100; }
            }
        }
        /// <summary>
        /// Raised from the notification handler when channel 0's rounded percentage differs from
        /// the cache. The setter updates the cache, so its own writes are not reported.
        /// </summary>
        public event EventHandler<SpeakerVolume_L_Args> SpeakerVolume_L_Changed;
        public void OnSpeakerVolume_L_Changed(SpeakerVolume_L_Args e)
        {
            var handler = this.SpeakerVolume_L_Changed;
            if (handler != null)
            { handler(this, e); }
        }
        public event EventHandler<SpeakerVolume_R_Args> SpeakerVolume_R_Changed;
        public void OnSpeakerVolume_R_Changed(SpeakerVolume_R_Args e)
        {
            var handler = this.SpeakerVolume_R_Changed;
            if (handler != null)
            { handler(this, e); }
        }

        public class SPDIFVolumeArgs
        {
            public int Volume { get; private set; }
            public SPDIFVolumeArgs(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Guarded like the speaker master. Assigning the current value writes nothing to the
        /// device.
        /// </summary>
        public int SpdifVolume
        {
            get { return spdifVolume; }
            set
            {
                if (spdifVolume != value)
                {
                    spdifVolume = value;
                    if (_deviceSPDIF != null)
                    { _deviceSPDIF.AudioEndpointVolume.MasterVolumeLevelScalar = (float)spdifVolume / 100; }
                }
            }
        }
        public event EventHandler<SPDIFVolumeArgs> SPDIFVolumeChanged;
        public void OnSPDIFVolumeChanged(SPDIFVolumeArgs e)
        {
            var handler = this.SPDIFVolumeChanged;
            if (handler != null)
            { handler(this, e); }
        }

        //聲音音量的左右聲道設定
        public class SPDIFVolume_L_Args
        {
            public int Volume { get; private set; }
            public SPDIFVolume_L_Args(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Unlike the speaker's left and right setters, the S/PDIF ones have an equality guard and
        /// no trace output.
        /// </summary>
        public int SpdifVolume_L
        {
            get { return spdifVolume_L; }
            set
            {
                if (spdifVolume_L != value)
                {
                    spdifVolume_L = value;
                    if (_deviceSPDIF != null)
                    { _deviceSPDIF.AudioEndpointVolume.Channels[0].VolumeLevelScalar = (float)spdifVolume_L / 100; }
                }
            }
        }
        public class SPDIFVolume_R_Args
        {
            public int Volume { get; private set; }
            public SPDIFVolume_R_Args(int volume) { Volume = volume; }
        }
        public int SpdifVolume_R
        {
            get { return spdifVolume_R; }
            set
            {
                if (spdifVolume_R != value)
                {
                    spdifVolume_R = value;
                    if (_deviceSPDIF != null)
                    { _deviceSPDIF.AudioEndpointVolume.Channels[1].VolumeLevelScalar = (float)spdifVolume_R / 100; }
                }
            }
        }
        public event EventHandler<SPDIFVolume_L_Args> SPDIFVolume_L_Changed;
        public void OnSpdifVolume_L_Changed(SPDIFVolume_L_Args e)
        {
            var handler = this.SPDIFVolume_L_Changed;
            if (handler != null)
            { handler(this, e); }
        }
        public event EventHandler<SPDIFVolume_R_Args> SPDIFVolume_R_Changed;
        public void OnSpdifVolume_R_Changed(SPDIFVolume_R_Args e)
        {
            var handler = this.SPDIFVolume_R_Changed;
            if (handler != null)
            { handler(this, e); }
        }

        public class MICVolumeArgs
        {
            public int Volume { get; private set; }
            public MICVolumeArgs(int volume) { Volume = volume; }
        }
        /// <summary>
        /// The trace line runs before the guard, so every assignment is logged, even one that
        /// leaves the device unchanged.
        /// </summary>
        public int MICVolume
        {
            get { return micVolume; }
            set
            {
                Trace.WriteLine(DateTime.Now + " : MIC : " + value.ToString());
                if (micVolume != value)
                {
                    micVolume = value;
                    if (_deviceMIC != null) { _deviceMIC.AudioEndpointVolume.MasterVolumeLevelScalar = (float)micVolume / 100; }
                }
            }
        }
        public event EventHandler<MICVolumeArgs> MICVolumeChanged;
        public void OnMICVolumeChanged(MICVolumeArgs e)
        {
            var handler = this.MICVolumeChanged;
            if (handler != null)
            { handler(this, e); }
        }

        public class LINEVolumeArgs
        {
            public int Volume { get; private set; }
            public LINEVolumeArgs(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Guarded master write for line-in. Assigning the current value writes nothing to the
        /// device.
        /// </summary>
        public int LINEVolume
        {
            get { return lineVolume; }
            set
            {
                if (lineVolume != value)
                {
                    lineVolume = value;
                    if (_deviceLINE != null)
                    { _deviceLINE.AudioEndpointVolume.MasterVolumeLevelScalar = (float)lineVolume / 100; }
                }
            }
        }
        public event EventHandler<LINEVolumeArgs> LINEVolumeChanged;
        public void OnLINEVolumeChanged(LINEVolumeArgs e)
        {
            var handler = this.LINEVolumeChanged;
            if (handler != null)
            { handler(this, e); }
        }

        //聲音音量的左右聲道設定
        public class LINEVolume_L_Args
        {
            public int Volume { get; private set; }
            public LINEVolume_L_Args(int volume) { Volume = volume; }
        }
        /// <summary>
        /// The trace runs before the guard. The device write, to channel 0, happens only when the
        /// percentage changes.
        /// </summary>
        public int LINEVolume_L
        {
            get { return lineVolume_L; }
            set
            {
                Trace.WriteLine(DateTime.Now + " : LINE_L : " + value.ToString());
                if (lineVolume_L != value)
                {
                    lineVolume_L = value;
                    if (_deviceLINE != null)
                    { _deviceLINE.AudioEndpointVolume.Channels[0].VolumeLevelScalar = (float)lineVolume_L / 100; }
                }
            }
        }
        public class LINEVolume_R_Args
        {
            public int Volume { get; private set; }
            public LINEVolume_R_Args(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Same as the left setter, but it writes channel 1.
        /// </summary>
        public int LINEVolume_R
        {
            get { return lineVolume_R; }
            set
            {
                Trace.WriteLine(DateTime.Now + " : LINE_R : " + value.ToString());
                if (lineVolume_R != value)
                {
                    lineVolume_R = value;
                    if (_deviceLINE != null)
                    { _deviceLINE.AudioEndpointVolume.Channels[1].VolumeLevelScalar = (float)lineVolume_R / 100; }
                }
            }
        }

        /// <summary>
        /// Raised from the line-in notification handler only when the rounded left percentage
        /// changes.
        /// </summary>
        public event EventHandler<LINEVolume_L_Args> LINEVolume_L_Changed;
        public void OnLINE_L_VolumeChanged(LINEVolume_L_Args e)
        {
            var handler = this.LINEVolume_L_Changed;
            if (handler != null)
            { handler(this, e); }
        }
        public event EventHandler<LINEVolume_R_Args> LINEVolume_R_Changed;
        public void OnLINE_R_VolumeChanged(LINEVolume_R_Args e)
        {
            var handler = this.LINEVolume_R_Changed;
            if (handler != null)
            { handler(this, e); }
        }

        /// <summary>
        /// When an endpoint becomes active again, this refreshes its cached levels without raising
        /// change events. The speaker, S/PDIF and line-in refresh left and right only, and the mic
        /// refreshes its master. Disabled and NotPresent both just clear the enable flag. The event
        /// fires for any device and any state, not only the ones tracked here.
        /// </summary>
        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            if (newState == DeviceState.Active)
            {
                // These are separate ifs, and each compares against an ID stored at startup. An ID
                // belonging to another card matches none of them.
                if (deviceId == _audioSpeakerID)
                {
                    IsSpeakerEnable = true;

                    // The stored MMDevice found at startup is reused. This assumes the endpoint ID
                    // stays the same across disable and enable.
                    speakerVolume_L = Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);
                    speakerVolume_R = Convert.ToInt32(_deviceSPEAKER.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);
                }

                if (deviceId == _audioSpdifID)
                {
                    IsSpdifEnable = true;

                    spdifVolume_L = Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);
                    spdifVolume_R = Convert.ToInt32(_deviceSPDIF.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);
                }

                if (deviceId == _audioMicID)
                {
                    IsMicEnable = true;

                    // The mic refreshes only its master, because that is all the mic caches.
                    micVolume = Convert.ToInt32(_deviceMIC.AudioEndpointVolume.MasterVolumeLevelScalar * 100);

                }
                if (deviceId == _audioLineID)
                {
                    IsLineEnable = true;

                    lineVolume_L = Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[0].VolumeLevelScalar * 100);
                    lineVolume_R = Convert.ToInt32(_deviceLINE.AudioEndpointVolume.Channels[1].VolumeLevelScalar * 100);
                }
            }
            else if (newState == DeviceState.Disabled) //4MV780
            {
                if (deviceId == _audioSpeakerID)
                {
                    IsSpeakerEnable = false;
                }

                if (deviceId == _audioSpdifID)
                {
                    IsSpdifEnable = false;
                }

                if (deviceId == _audioMicID)
                {
                    IsMicEnable = false;
                }
                if (deviceId == _audioLineID) { IsLineEnable = false; }
            }
            else if (newState == DeviceState.NotPresent)   //4MV780
            {
                if (deviceId == _audioSpeakerID)
                {
                    IsSpeakerEnable = false;
                }

                if (deviceId == _audioSpdifID)
                {
                    IsSpdifEnable = false;
                }

                if (deviceId == _audioMicID)
                {
                    IsMicEnable = false;
                }

                if (deviceId == _audioLineID)
                {
                    IsLineEnable = false;
                }
            }
            // Raised after every state callback, whatever its device or state, so subscribers
            // should treat it as a cue to re-read the properties.
            OnAudioDefaultDeviceChange(new AudioDefaultDeviceChangedArgs(true));
        }

        /// <summary>
        /// Device arrivals leave the cached state untouched. The four slots are bound only by the
        /// enumeration pass.
        /// </summary>
        public void OnDeviceAdded(string pwstrDeviceId)
        {
        }
        /// <summary>
        /// Device removals leave the slots and IDs as they are. State changes are followed only
        /// through OnDeviceStateChanged.
        /// </summary>
        public void OnDeviceRemoved(string deviceId)
        {
        }

        /// <summary>
        /// Tracks which of this card's endpoints is the system default for each flow, for the
        /// console role that the constructor reads too.
        /// </summary>
        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
            // Only the Console role is tracked. Notifications for Multimedia or Communications
            // skip both branches, but they still raise the event below.
            if (flow == DataFlow.Render && role == Role.Console)
            {
                if (defaultDeviceId == _audioSpeakerID)
                {
                    // The private fields are set directly so that no native call is made in
                    // response to a change the system already made.
                    isDefRenderSpeaker = true; isDefRenderSPDIF = false;
                }
                else if (defaultDeviceId == _audioSpdifID)
                {
                    isDefRenderSPDIF = true; isDefRenderSpeaker = false;
                }
                else
                {
                    // These lines go through the properties, but since the value is false, the
                    // native default-device call is not made.
                    IsDefRenderSPDIF = false;
                    IsDefRenderSpeaker = false;
                }
            }
            else if (flow == DataFlow.Capture && role == Role.Console)
            {

                // The capture branches write the fields directly in every case, including the
                // fallback, so no native call is made on this path.
                if (defaultDeviceId == _audioMicID)
                {
                    isDefCaptureMIC = true; isDefCaptureLine = false;
                }
                else if (defaultDeviceId == _audioLineID)
                {
                    isDefCaptureLine = true; isDefCaptureMIC = false;
                }
                else
                {
                    isDefCaptureLine = false;
                    isDefCaptureMIC = false;
                }

            }
            // Raised for every default change, including roles and flows that changed no flag.
            OnAudioDefaultDeviceChange(new AudioDefaultDeviceChangedArgs(true));
        }


        /// <summary>
        /// Property changes, including a form-factor change, do not rebind any slot.
        /// </summary>
        public void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key)
        {
        }

        //4Reset
        private void Initialized2()
        {
            _DevList = DevEnum.EnumerateAudioEndPoints(DataFlow.All, DeviceState.Active | DeviceState.Disabled);
            string name = "";

            for (int i = 0; i < _DevList.Count; i++)
            {
                string fname = _DevList[i].FriendlyName.ToString();
                name = _DevList[i].DeviceFriendlyName.ToString();

                if (((name != null) && name.IndexOf("NU Audio") >= 0))
                {

                    PropertyKey key = PropertyKeys.PKEY_AudioEndpoint_FormFactor;
                    PropertyStore ps = _DevList[i].Properties;

                    for (int n = 0; n < ps.Count; n++)
                    {
                        PropertyKey key1 = ps.Get(n);

                        if (key1.Equals(key))
                        {
                            uint formFactor = (uint)ps.GetValue(n).Value;

                            if (formFactor == (uint)Audiodevice.Speakers)
                            {
                                _deviceSPEAKER = _DevList[i];
                                _audioSpeakerID = _DevList[i].ID;
                            }
                            if (formFactor == (uint)Audiodevice.SPDIF)
                            {
                                _deviceSPDIF = _DevList[i];
                                _audioSpdifID = _DevList[i].ID;
                            }
                            if (formFactor == (uint)Audiodevice.Microphone)
                            {
                                _deviceMIC = _DevList[i];
                                _audioMicID = _DevList[i].ID;
                            }
                            if (formFactor == (uint)Audiodevice.LineLevel)
                            {
                                _deviceLINE = _DevList[i];
                                _audioLineID = _DevList[i].ID;
                            }
                        }
                    }
                }
            }

        }  //4Reset


        //4AudioDefaultDeviceChange
        public event EventHandler<AudioDefaultDeviceChangedArgs> AudioDefaultDeviceChange;
        /// <summary>
        /// Payload for AudioDefaultDeviceChange. Subscribers get no device or flow details and are
        /// expected to query the properties.
        /// </summary>
        public class AudioDefaultDeviceChangedArgs : EventArgs
        {
            /// <summary>
            /// Both callers always pass true, so Plugged carries no information about the change.
            /// </summary>
            public bool Plugged { get; private set; }
            public AudioDefaultDeviceChangedArgs(bool plugged) { Plugged = plugged; }
        }
        /// <summary>
        /// Runs on the thread that delivered the Core Audio notification, like the other handlers
        /// invoked from the notification callbacks.
        /// </summary>
        public void OnAudioDefaultDeviceChange(AudioDefaultDeviceChangedArgs e)
        {
            var handler = this.AudioDefaultDeviceChange;
            if (handler != null)
            { handler(this, e); }
        }


        /// <summary>
        /// Bit depth used when the speaker rate is set. It starts at 24 and is replaced by the
        /// speaker's actual depth at startup if the speaker is active. SetSampleRateDLL only maps
        /// 16, 24 and 32 to the other endpoints.
        /// </summary>
        private int setSampleBit = 24;
        /// <summary>
        /// Changing this alone touches no hardware. It takes effect on the next assignment to
        /// SetSampleRateDLL, which uses it for the speaker and to pick a table.
        /// </summary>
        public int SetSampleBit
        {
            get { return setSampleBit; }
            set { setSampleBit = value; }
        }
        /// <summary>
        /// Speaker sample rate last read from the native library, 44100 until then. IsAsioActive
        /// pushes it back through SetSampleRateDLL each time ASIO goes from active to inactive, so
        /// the other endpoints are re-synced to the speaker once an ASIO client releases the
        /// device.
        /// </summary>
        private ulong setSampleRateDLL = 44100;
        public ulong SetSampleRateDLL
        {
            get { return setSampleRateDLL; }
            // Setting this reconfigures the hardware through the native library, even when the
            // value is unchanged. The mic, line-in and S/PDIF endpoints are set first, and the
            // speaker is set last with SetSampleBit as its bit depth. It needs the library to be
            // loaded and all four endpoints to have been found, because every device ID is read
            // without a null check.
            set
            {
                Trace.WriteLine(DateTime.Now + " : SampleRate : " + value.ToString());
                // The field is stored before any native call, so if a later call throws, the
                // getter already returns the new rate.
                setSampleRateDLL = value;

                //Mic,In,SPDIF follows.
                if (SetSampleBit == 16)  //bit //primary
                {
                    // Arguments go to the native call as strings in the order channels, bits,
                    // rate. For example, 96000 at 24-bit sends "2", "24", "96000" to each
                    // endpoint.
                    switch (value)   //from spectral
                    {
                        case 44100:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "44100");
                            // The 10 ms pauses space out the consecutive native rate changes.
                            // Every call in this setter blocks the calling thread.
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "44100");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "16", "44100");
                            break;
                        case 48000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "48000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "48000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "16", "48000");
                            break;
                        case 88200:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "88200");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "88200");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "16", "88200");
                            break;
                        case 96000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "96000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "96000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "16", "96000");
                            break;
                        case 176400:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "176400");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "176400");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "16", "176400");
                            break;
                        case 192000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "192000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "192000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "16", "192000");
                            break;
                        // At 352800 and 384000 only line-in is reconfigured. The mic and S/PDIF
                        // keep their previous rate. A rate that is not listed changes none of the
                        // three but still reaches the speaker below.
                        case 352800:
                            _mySampleRate(_deviceLINE.ID, "2", "24", "352800");
                            break;
                        case 384000:
                            _mySampleRate(_deviceLINE.ID, "2", "24", "384000");
                            break;
                    }

                }
                else if (SetSampleBit == 24) //bit
                {
                    switch (value)   //from spectral
                    {
                        case 44100:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "44100");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "44100");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "24", "44100");
                            break;
                        case 48000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "48000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "48000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "24", "48000");
                            break;
                        case 88200:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "88200");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "88200");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "24", "88200");
                            break;
                        case 96000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "96000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "96000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "24", "96000");
                            break;
                        case 176400:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "176400");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "176400");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "24", "176400");
                            break;
                        case 192000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "192000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "24", "192000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "24", "192000");
                            break;
                        case 352800:
                            _mySampleRate(_deviceLINE.ID, "2", "24", "352800");
                            break;
                        case 384000:
                            _mySampleRate(_deviceLINE.ID, "2", "24", "384000");
                            break;
                    }

                }
                else if (SetSampleBit == 32) //4V71
                {
                    switch (value)   //from spectral
                    {
                        case 44100:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "44100");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "32", "44100");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "32", "44100");
                            break;
                        case 48000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "48000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "32", "48000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "32", "48000");
                            break;
                        case 88200:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "88200");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "32", "88200");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "32", "88200");
                            break;
                        case 96000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "96000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "32", "96000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "32", "96000");
                            break;
                        case 176400:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "176400");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "32", "176400");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "32", "176400");
                            break;
                        case 192000:
                            _mySampleRate(_deviceMIC.ID, "2", "24", "192000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceLINE.ID, "2", "32", "192000");
                            Thread.Sleep(10);
                            _mySampleRate(_deviceSPDIF.ID, "2", "32", "192000");
                            break;
                        case 352800:
                            _mySampleRate(_deviceLINE.ID, "2", "32", "352800");
                            break;
                        case 384000:
                            _mySampleRate(_deviceLINE.ID, "2", "32", "384000");
                            break;
                    }

                }





                // For example, 352800 at 24 bits sends only line-in "2", "24", "352800", then
                // pauses here, then sends the same values to the speaker.
                Thread.Sleep(10);
                // The speaker is always set last, using whatever bit depth SetSampleBit holds, so
                // the speaker gets the requested rate even when no case matched.
                _mySampleRate(_deviceSPEAKER.ID, "2", SetSampleBit.ToString(), value.ToString());
            }
        }

        /// <summary>
        /// Set only by the constructor's version check, and false on any version it does not list.
        /// </summary>
        private bool isWindows7 = false;
        public bool IsWindows7
        {
            get { return isWindows7; }
            set { isWindows7 = value; }
        }

        private bool isWindows81 = false;
        public bool IsWindows81
        {
            get { return isWindows81; }
            set { isWindows81 = value; }
        }

        /// <summary>
        /// Peak percentages from 0 to 100, rewritten every 100 ms by _timer_Tick. A value written
        /// through a public setter lasts only until the next tick.
        /// </summary>
        private int speaker_L_peak = 0;
        private int speaker_R_peak = 0;

        private int spdif_L_peak = 0;
        private int spdif_R_peak = 0;

        private int linein_L_peak = 0;
        private int linein_R_peak = 0;
        
        private int mic_peak = 0;

        public int Speaker_L_peak
        {
            get { return speaker_L_peak; }
            set { speaker_L_peak = value; }
        }
        public int Speaker_R_peak
        {
            get { return speaker_R_peak; }
            set { speaker_R_peak = value; }
        }

        public int Spdif_L_peak
        {
            get { return spdif_L_peak; }
            set { spdif_L_peak = value; }
        }
        public int Spdif_R_peak
        {
            get { return spdif_R_peak; }
            set { spdif_R_peak = value; }
        }

        public int Linein_L_peak
        {
            get { return linein_L_peak; }
            set { linein_L_peak = value; }
        }
        public int Linein_R_peak
        {
            get { return linein_R_peak; }
            set { linein_R_peak = value; }
        }

        public int Mic_peak
        {
            get { return mic_peak; }
            set { mic_peak = value; }
        }

        /// <summary>
        /// Reads the peak meters every 100 ms and raises the peak events on every tick, even when
        /// the values have not changed. Peaks are truncated to percentages: 0.999 becomes 99. Any
        /// failure, such as a device going away mid-read, is swallowed, which skips the rest of
        /// that tick.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Slots are read in order: speaker, S/PDIF, mic, line-in. An exception in an
                // earlier slot skips the later ones for that tick.
                if (_deviceSPEAKER != null)
                {
                    // Indexes 0 and 1 assume two meter channels. A single-channel endpoint throws
                    // here, and the catch ends the tick.
                    Speaker_L_peak = (int)(_deviceSPEAKER.AudioMeterInformation.PeakValues[0] * 100);
                    Speaker_R_peak = (int)(_deviceSPEAKER.AudioMeterInformation.PeakValues[1] * 100);
                    OnSpeaker_L_Peak_Changed(new Speaker_L_Peak_Args(Speaker_L_peak));
                    OnSpeaker_R_Peak_Changed(new Speaker_R_Peak_Args(Speaker_R_peak));
                }
                if (_deviceSPDIF != null)
                {
                    Spdif_L_peak = (int)(_deviceSPDIF.AudioMeterInformation.PeakValues[0] * 100);
                    Spdif_R_peak = (int)(_deviceSPDIF.AudioMeterInformation.PeakValues[1] * 100);
                    OnSpdif_L_Peak_Changed(new Spdif_L_Peak_Args(Spdif_L_peak));
                    OnSpdif_R_Peak_Changed(new Spdif_R_Peak_Args(Spdif_R_peak));
                }
                if (_deviceMIC != null)
                {
                    // The mic meter uses the master peak, since the mic is treated as a single
                    // channel here.
                    Mic_peak = (int)(_deviceMIC.AudioMeterInformation.MasterPeakValue * 100);
                    OnMIC_Peak_Changed(new MIC_Peak_Args(Mic_peak));
                }
                if (_deviceLINE != null)
                {
                    // Line-in is read last, so any failure in the slots before it also skips its
                    // meter update for that tick.
                    Linein_L_peak = (int)(_deviceLINE.AudioMeterInformation.PeakValues[0] * 100);
                    Linein_R_peak = (int)(_deviceLINE.AudioMeterInformation.PeakValues[1] * 100);
                    OnLinein_L_Peak_Changed(new Linein_L_Peak_Args(Linein_L_peak));
                    OnLinein_R_Peak_Changed(new Linein_R_Peak_Args(Linein_R_peak));
                }
            }
            catch (Exception ee)
            {

            }

        }
        /// <summary>
        /// Volume holds a peak percentage, not a volume setting; for example, 0.5 becomes 50.
        /// </summary>
        public class Speaker_L_Peak_Args
        {
            public int Volume { get; private set; }
            public Speaker_L_Peak_Args(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Peak events are raised from the DispatcherTimer, so they run on the dispatcher thread,
        /// unlike the volume and mute events.
        /// </summary>
        public event EventHandler<Speaker_L_Peak_Args> Speaker_L_PeakChanged;
        public void OnSpeaker_L_Peak_Changed(Speaker_L_Peak_Args e)
        {
            var handler = this.Speaker_L_PeakChanged;
            if (handler != null)
            { handler(this, e); }
        }
        public class Speaker_R_Peak_Args
        {
            public int Volume { get; private set; }
            public Speaker_R_Peak_Args(int volume) { Volume = volume; }
        }
        public event EventHandler<Speaker_R_Peak_Args> Speaker_R_PeakChanged;
        public void OnSpeaker_R_Peak_Changed(Speaker_R_Peak_Args e)
        {
            var handler = this.Speaker_R_PeakChanged;
            if (handler != null)
            { handler(this, e); }
        }

        public class Spdif_L_Peak_Args
        {
            public int Volume { get; private set; }
            public Spdif_L_Peak_Args(int volume) { Volume = volume; }
        }
        public event EventHandler<Spdif_L_Peak_Args> Spdif_L_PeakChanged;
        public void OnSpdif_L_Peak_Changed(Spdif_L_Peak_Args e)
        {
            var handler = this.Spdif_L_PeakChanged;
            if (handler != null)
            { handler(this, e); }
        }
        public class Spdif_R_Peak_Args
        {
            public int Volume { get; private set; }
            public Spdif_R_Peak_Args(int volume) { Volume = volume; }
        }
        public event EventHandler<Spdif_R_Peak_Args> Spdif_R_PeakChanged;
        public void OnSpdif_R_Peak_Changed(Spdif_R_Peak_Args e)
        {
            var handler = this.Spdif_R_PeakChanged;
            if (handler != null)
            { handler(this, e); }
        }


        public class Linein_L_Peak_Args
        {
            public int Volume { get; private set; }
            public Linein_L_Peak_Args(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Raised every tick while a line-in endpoint exists, whether or not the left peak changed.
        /// </summary>
        public event EventHandler<Linein_L_Peak_Args> Linein_L_PeakChanged;
        public void OnLinein_L_Peak_Changed(Linein_L_Peak_Args e)
        {
            var handler = this.Linein_L_PeakChanged;
            if (handler != null)
            { handler(this, e); }
        }

        public class Linein_R_Peak_Args
        {
            public int Volume { get; private set; }
            public Linein_R_Peak_Args(int volume) { Volume = volume; }
        }
        public event EventHandler<Linein_R_Peak_Args> Linein_R_PeakChanged;
        public void OnLinein_R_Peak_Changed(Linein_R_Peak_Args e)
        {
            var handler = this.Linein_R_PeakChanged;
            if (handler != null)
            { handler(this, e); }
        }

        public class MIC_Peak_Args
        {
            public int Volume { get; private set; }
            public MIC_Peak_Args(int volume) { Volume = volume; }
        }
        /// <summary>
        /// Raised every tick while a mic endpoint exists. Its value comes from the master peak, not
        /// from a channel.
        /// </summary>
        public event EventHandler<MIC_Peak_Args> MIC_PeakChanged;
        public void OnMIC_Peak_Changed(MIC_Peak_Args e)
        {
            var handler = this.MIC_PeakChanged;
            if (handler != null)
            { handler(this, e); }
        }

    }
}
