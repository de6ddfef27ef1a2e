/*
 * Shows the ASIO driver state as bindable text, a buffer-size list and a mode flag, and writes
 * user changes back to the driver. GetTUSBAudio_ASIO_Buffer reads the AudioASIOModel instance and
 * refreshes every displayed property. It runs once in the constructor, then every 200 ms between
 * OnActivated and OnDeactivated for the advanced page. Changing the selected buffer size or the
 * mode flag calls SetTUSBAudio_ASIO_Buffer, which sends the size and option to the driver; the
 * next tick displays the result. The two PCM mode values are restored from and saved to
 * application settings and forwarded to AudioPcmModel.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Threading;

using MyNetLibrary.ViewModel;

using Library;
using Library.Enumeration;
using Library.Model;
using Library.Interface;

namespace Library.ViewModel
{
    public class SetupAdvancedVM : ViewModelBase, INavigator
    {
        private int pcmModeLinein;
        /// <summary>
        /// Index into ASIOBufferSizeList of the entry equal to the driver's preferred size, or -1
        /// when none matches. The refresh writes this field directly, so refreshing never sends a
        /// size back to the driver.
        /// </summary>
        private int _selectASIOItem;
        /// <summary>
        /// Set by the sample-rate setter when the displayed rate text changes and cleared at the
        /// end of each refresh. While it is set, the SelectASIOItem setter stores a new index
        /// without sending it to the driver.
        /// </summary>
        private bool _updateCurrentASIOInfo;
        /// <summary>
        /// The constructor replaces this initial 2 from settings; DefSetting restores the same
        /// value.
        /// </summary>
        private int pcmModeSpeaker = 2;
        /// <summary>
        /// Option value passed to setASIOBuffer when SetupVMASIOsafemode is on. Each refresh also
        /// compares it for equality with the driver's OptionsSafeMode.
        /// </summary>
        private uint TUSBAUDIO_ASIO_OPT_SAFE_MODE = 65536;

        /// <summary>
        /// Refreshed from the driver only while Flags is 0, so it keeps its last value while Flags
        /// is nonzero.
        /// </summary>
        private uint _setupVMactiveAsioClients;
        /// <summary>
        /// Last driver Flags value. A nonzero value selects the DSD status text in
        /// SetupVMASIOflags.
        /// </summary>
        private uint _setupVMASIOflags;
        AudioLibModel usbLib = new AudioLibModel();

        AudioPcmModel AudioPcm = new AudioPcmModel();

        /// <summary>
        /// SetupBasicVM reads the same AudioASIOModel.Instance, so buffer reads and writes here act
        /// on that one model.
        /// </summary>
        AudioASIOModel AudioASIO = AudioASIOModel.Instance;

        /// <summary>
        /// As a DispatcherTimer its Tick runs on the UI thread, so the handler can raise property
        /// changes directly. OnActivated starts it and OnDeactivated stops it.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Starts true, but the constructor's first refresh replaces it from the driver.
        /// </summary>
        bool _setupVMASIOsafemode = true;
        String _setupVMASIOCurrentSampleRate = "";
        String _setupVmASIOinputLatency = "";
        String _setupVmASIOoutputLatenvy = "";
        String _setupvm_ASIOactive = "ASIO not active";
        /// <summary>
        /// Reads the driver once so the page has values before the timer first ticks. The saved PCM
        /// modes go straight into the fields and AudioPcmModel, bypassing the property setters, so
        /// nothing is saved again. The timer is only configured here; OnActivated starts it.
        /// </summary>
        public SetupAdvancedVM()
        {          
            GetTUSBAudio_ASIO_Buffer();

            pcmModeSpeaker = Properties.Settings.Default.pcmOut;
            pcmModeLinein = Properties.Settings.Default.pcmIn;
            AudioPcm.IsPCMmodeSelectSpeaker = pcmModeSpeaker;
            AudioPcm.IsPCMmodeSelectLinein = pcmModeLinein;

            _timer.Interval = TimeSpan.FromMilliseconds(200);
            _timer.Tick += new EventHandler(_timer_ASIO_Tick);
        }

        /// <summary>
        /// Each tick rereads all ASIO state, which also rebuilds the buffer list.
        /// </summary>
        private void _timer_ASIO_Tick(object sender, EventArgs e)
        {
            GetTUSBAudio_ASIO_Buffer();
        }

        /// <summary>
        /// AudioPcmModel is updated only on a real change. The notification and the settings save
        /// happen on every set, including a repeat of the current value.
        /// </summary>
        public int PCMModeSpeaker
        {
            get
            {
                return this.pcmModeSpeaker;
            }
            set
            {
                if (this.pcmModeSpeaker != value)
                {
                    this.pcmModeSpeaker = value;
                    AudioPcm.IsPCMmodeSelectSpeaker = value;
                }
                OnPropertyChanged("PCMModeSpeaker");
                Properties.Settings.Default.pcmOut = this.pcmModeSpeaker;
                Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// Same pattern as PCMModeSpeaker: the model is updated only on a change, while
        /// notification and save happen on every set.
        /// </summary>
        public int PCMModeLinein
        {
            get
            {
                return this.pcmModeLinein;
            }
            set
            {
                if (this.pcmModeLinein != value)
                {
                    this.pcmModeLinein = value;
                    AudioPcm.IsPCMmodeSelectLinein = value;
                }
                OnPropertyChanged("PCMModeLinein");
                Properties.Settings.Default.pcmIn = this.pcmModeLinein;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Restores 2 and 0, the field defaults, through the setters so the model and saved
        /// settings follow.
        /// </summary>
        public void DefSetting()
        {
            PCMModeSpeaker = 2;
            PCMModeLinein = 0;
        }

        /// <summary>
        /// Replaced by a new collection on every refresh rather than edited in place. A bound
        /// control picks up the new list through the ASIOBufferSizeList change notification.
        /// </summary>
        public ObservableCollection<String> ASIOBufferSizeList { get; set; }

        /// <summary>
        /// Uses integer division, then rounds up only when the remainder is more than half of n, so
        /// an exact half rounds down. With n = 10, 10666 is 1066 remainder 6 and gives 1067, while
        /// 10665 is 1066 remainder 5 and gives 1066. n must be nonzero.
        /// </summary>
        static decimal DivAndRound(ulong x, uint n)
        {
            decimal z = x / n;
            if ((x % n) > n / 2)
                z += 1;

            return z;
        }

        /// <summary>
        /// Refreshes every displayed ASIO property in a fixed order: sample rate, latencies, mode
        /// flag, buffer list and selection, then flags and client count. Flags is assigned before
        /// the client count because the flags setter picks the status text from the client count it
        /// already holds.
        /// </summary>
        public void GetTUSBAudio_ASIO_Buffer()
        {
            AudioASIO.getASIOBuffer();

            // A changed rate string sets _updateCurrentASIOInfo through the setter.
            SetupVMASIOCurrentSampleRate = AudioASIO.CurrentSampleRate.ToString()+" Hz";

            ulong latencyMicroseconds;
            decimal latencyHundredths;

            // The latency in microseconds, rounded to hundredths of a millisecond.
            latencyMicroseconds = AudioASIO.InputLatency * 1000000 / AudioASIO.CurrentSampleRate;
            // The line above uses unsigned integer arithmetic, because its result goes into a
            // ulong without a cast, so it truncates, and a sample rate of 0 would throw
            // DivideByZeroException. For example, 512 samples at 48000 Hz gives 10666 µs, which
            // DivAndRound turns into 1067 hundredths of a millisecond.
            latencyHundredths = DivAndRound(latencyMicroseconds, 10);
            // Splits the hundredths into whole and fractional milliseconds. 1067 / 100 is 10.67,
            // cast to 10; 1067 % 100 is 67, padded to two digits so that 1005 shows as 10.05. The
            // result reads "512 samples  ( 10.67 ms )".
            SetupVmASIOinputLatency = AudioASIO.InputLatency.ToString() + " samples  ( " + ((uint)(latencyHundredths / 100)).ToString() + "." + ((uint)(latencyHundredths % 100)).ToString("00") + " ms )";


            // Same conversion for the output latency; the shared locals are simply overwritten.
            latencyMicroseconds = AudioASIO.OutputLatency * 1000000 / AudioASIO.CurrentSampleRate;
            latencyHundredths = DivAndRound(latencyMicroseconds, 10);
            SetupVmASIOoutputLatenvy = AudioASIO.OutputLatency.ToString() + " samples  ( " + ((uint)(latencyHundredths / 100)).ToString() + "." + ((uint)(latencyHundredths % 100)).ToString("00") + " ms )";

            // Exact equality with the whole options value, not a bit test. The field is written
            // directly so the setter does not send the option back to the driver, which is why the
            // notification is raised by hand.
            if (AudioASIO.OptionsSafeMode== TUSBAUDIO_ASIO_OPT_SAFE_MODE)
                _setupVMASIOsafemode =true;
            else
               _setupVMASIOsafemode = false;
            OnPropertyChanged("SetupVMASIOsafemode");

            //update UI ASIO Buffer list
            ASIOBufferSizeList = new ObservableCollection<string>();
            // Reset so that nothing shows as selected when no listed size equals PreferredSize;
            // when several entries match, the last one wins.
            _selectASIOItem = -1;
            for (int i=0; i<AudioASIO.SupportSizeCount; i++)
            {
                // Display text only. SetTUSBAudio_ASIO_Buffer maps the selected index back into
                // AudioASIO.ASIOBufferSizeList, so both lists keep the same order.
                ASIOBufferSizeList.Add(AudioASIO.ASIOBufferSizeList[i] + " samples");
                if(AudioASIO.ASIOBufferSizeList[i]==AudioASIO.PreferredSize)
                {
                    _selectASIOItem = i;
                    OnPropertyChanged("SelectASIOItem");
                }
            }
            OnPropertyChanged("ASIOBufferSizeList");
            // Raised after the new list is announced, so the selection is reported against the
            // list it indexes into.
            OnPropertyChanged("SelectASIOItem");
            

            SetupVMASIOflags = AudioASIO.Flags;
           
            // The client count is read only while Flags is 0; with nonzero flags the status keeps
            // the DSD text set by the line above.
            if (AudioASIO.Flags==0)                
                SetupVMactiveAsioClients = AudioASIO.ActiveAsioClients;

            // Ends the window in which the SelectASIOItem setter holds back driver writes.
            _updateCurrentASIOInfo = false;
        }
        /// <summary>
        /// Sends the selected size with the option chosen by SetupVMASIOsafemode, then rereads the
        /// model. The bound properties change only on the next timer tick, not here.
        /// </summary>
        public void SetTUSBAudio_ASIO_Buffer()
        {
           //Apply setting ASIO buffer. With no size selected, the driver's preferred size stays.
            uint size = SelectASIOItem >= 0 ? AudioASIO.ASIOBufferSizeList[SelectASIOItem] : AudioASIO.PreferredSize;
            if (SetupVMASIOsafemode)
                AudioASIO.setASIOBuffer(size, TUSBAUDIO_ASIO_OPT_SAFE_MODE);
            else
                AudioASIO.setASIOBuffer(size, 0);

            //And then get to update the UI item. 
            AudioASIO.getASIOBuffer();
           
        }
        /// <summary>
        /// Only assignments through this setter write to the driver, because the refresh updates
        /// the backing field directly. A change sends the current buffer size together with the new
        /// option.
        /// </summary>
        public Boolean SetupVMASIOsafemode
        {
            get
            {
                return _setupVMASIOsafemode;
            }
            set
            {
                if (_setupVMASIOsafemode != value)
                {
                    _setupVMASIOsafemode = value;
                    OnPropertyChanged("SetupVMASIOsafemode");
                    SetTUSBAudio_ASIO_Buffer();
                }

            }
        }
        
        /// <summary>
        /// A changed index is sent to the driver unless _updateCurrentASIOInfo is set, and -1 sends
        /// PreferredSize. The notification fires on every set.
        /// </summary>
        public int SelectASIOItem
        {
            get
            {
                return this._selectASIOItem;
            }

            set
            {
                if (this._selectASIOItem != value)
                {
                    this._selectASIOItem = value;
                    if (!_updateCurrentASIOInfo)
                        SetTUSBAudio_ASIO_Buffer();
                }
                OnPropertyChanged("SelectASIOItem");
            }
           

        }
        /// <summary>
        /// A changed value sets _updateCurrentASIOInfo, which the refresh clears when it finishes.
        /// </summary>
        public String SetupVMASIOCurrentSampleRate
        {
            get
            {
                return this._setupVMASIOCurrentSampleRate;
            }
            set
            {
                if (_setupVMASIOCurrentSampleRate != value)
                {
                    _updateCurrentASIOInfo = true;

                    _setupVMASIOCurrentSampleRate = value;

                    OnPropertyChanged("SetupVMASIOCurrentSampleRate");
                }
            }
        }

        public String SetupVmASIOinputLatency
        {
            get
            {
                return this._setupVmASIOinputLatency;
            }
            set
            {
                if (_setupVmASIOinputLatency != value)
                {
                    _setupVmASIOinputLatency = value;

                    OnPropertyChanged("SetupVmASIOinputLatency");
                }
            }
        }
        public String SetupVmASIOoutputLatenvy
        {
            get
            {
                return this._setupVmASIOoutputLatenvy;
            }
            set
            {
                if (_setupVmASIOoutputLatenvy != value)
                {
                    _setupVmASIOoutputLatenvy = value;

                    OnPropertyChanged("SetupVmASIOoutputLatenvy");
                }
            }
        }
        /// <summary>
        /// The status text follows the count: 0 gives the not-active text and anything else the PCM
        /// text. This setter does not look at Flags; the refresh calls it only when Flags is 0.
        /// </summary>
        public uint SetupVMactiveAsioClients
        {
            get
            {
                return this._setupVMactiveAsioClients;
            }
            set
            {
                if (_setupVMactiveAsioClients != value)
                {

                    _setupVMactiveAsioClients = value;

                    if (_setupVMactiveAsioClients == 0)
                        SetupVM_ASIOactive = "ASIO not active";
                    else
                        SetupVM_ASIOactive = "ASIO active (PCM mode)";
                }
                OnPropertyChanged("SetupVMactiveAsioClients");
            }
        }
        /// <summary>
        /// Nonzero flags take priority and give the DSD text. Otherwise the status falls back to
        /// the client count already held, so flags 0 with 2 clients gives the PCM text.
        /// </summary>
        public uint SetupVMASIOflags
        {
            get
            {
                return this._setupVMASIOflags;
            }
            set
            {
                if (_setupVMASIOflags != value)
                {
                    _setupVMASIOflags = value;
                    OnPropertyChanged("SetupVMASIOflags");

                    if (_setupVMASIOflags!=0)
                        SetupVM_ASIOactive = "ASIO active (DSD mode)";
                    else if (_setupVMactiveAsioClients != 0)
                        SetupVM_ASIOactive = "ASIO active (PCM mode)";
                    else
                        SetupVM_ASIOactive = "ASIO not active";
                }
            }
        }
        /// <summary>
        /// Notifies on every set, even when the text is unchanged.
        /// </summary>
        public String SetupVM_ASIOactive
        {
            get
            {
                return this._setupvm_ASIOactive;
            }
            set
            {
                this._setupvm_ASIOactive = value;
                OnPropertyChanged("SetupVM_ASIOactive");
            }
        }

        private bool isSetupAdvancedVisible = false;

        public bool IsSetupAdvancedVisible
        {
            get
            {
                return this.isSetupAdvancedVisible;
            }
            set
            {
                if (this.isSetupAdvancedVisible != value)
                {
                    this.isSetupAdvancedVisible = value;
                    OnPropertyChanged("IsSetupAdvancedVisible");
                }
            }
        }

        /// <summary>
        /// Starts the periodic driver refresh only for the advanced page; any other value is
        /// ignored.
        /// </summary>
        public void OnActivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SETUP_ADVENCED)
            {
                _timer.Start();
                IsSetupAdvancedVisible = true;
            }
        }

        public void OnApply(object sender, ProductFunction pf)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stopping the timer ends driver polling while the page is hidden; the last values stay
        /// displayed.
        /// </summary>
        public void OnDeactivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SETUP_ADVENCED)
            {
                _timer.Stop();
                IsSetupAdvancedVisible = false;
            }
        }

        public void OnDefault(object sender, ProductFunction pf)
        {
            throw new NotImplementedException();
        }

        public void OnLoad(object sender, ProductFunction pf)
        {
            throw new NotImplementedException();
        }

        public void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
        }

        public void OnProfile(object sender, int index)
        {
            throw new NotImplementedException();
        }

        public void OnProfileDelete(object sender, int index)
        {
            throw new NotImplementedException();
        }

        public void OnProfileSave(object sender, int index)
        {
            throw new NotImplementedException();
        }

        public void OnSave(object sender, ProductFunction pf)
        {
            throw new NotImplementedException();
        }

        public void OnSwitch(object sender, SwitchFunction sf)
        {
            throw new NotImplementedException();
        }
    }
}
