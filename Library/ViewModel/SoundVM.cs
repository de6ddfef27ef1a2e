/*
 * Drives the sound section of the UI. It owns a SoundManager, registers the device, EQ and Nahimic
 * child view models with it, and turns page commands into ProductFunction changes plus three page
 * flags that the view binds to. Which pages next/previous cycle through depends on the persisted
 * advanced mode and on whether the device view model reports the Nahimic SDK as not ready.
 * IsSoundEQ and IsSoundNahimic raise no notifications themselves, so every handler sets all three
 * flags and then raises PropertyChanged for each. DefSetting resets the controls of the current
 * page to fixed values.
 */
using Library.Enumeration;
using Library.Interface;
using MyNetLibrary.ViewModel;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Library.ViewModel
{
	/// <summary>
	/// SoundVM
	/// </summary>
	public class SoundVM : ViewModelBase, INavigator
    {
	    /// <summary>
	    /// Whether the whole sound section is active. It is set by OnActivated/OnDeactivated, and
	    /// DefSetting does nothing while it is false.
	    /// </summary>
	    private bool isSoundVisible = false;

        public SoundVM()
        {
            // The manager must exist before the children are registered. The children must be
            // registered before the first page is set, because assigning ProductFunction is what
            // raises Activated/Deactivated to them, and only on an actual change.
            this.SoundManager = new SoundManager();
        
            this.SoundDeviceVM = new SoundDeviceVM();
            // Register subscribes the child to every manager event and to
            // SystemEvents.PowerModeChanged. Multicast handlers run in subscription order, so
            // device, then EQ, then Nahimic.
            this.SoundManager.Register(SoundDeviceVM);

            this.SoundEQVM = new SoundEQVM();
            this.SoundManager.Register(SoundEQVM);

            this.SoundNahimicLibVM = new SoundNahimicLibVM();
            this.SoundManager.Register(SoundNahimicLibVM);

            // The start page matches the isSoundDevice field, which is initialised to true.
            this.SoundManager.ProductFunction = ProductFunction.SOUND_DEVICE;
  
            CmdSoundNextPage = new RelayCommand(OnSoundNextPage);
            CmdSoundPrevPage = new RelayCommand(OnSoundPrevPage);

            //Sound 버튼 View 이동
            CmdSelectEQpage = new RelayCommand(clickEQpage);
            CmdSelectDevicepage = new RelayCommand(clickDevicepage);

            //Advan에서 Quick(Nahimic)변경 모드 저장 값 불러오기 - 202112
            if(Properties.Settings.Default.IsUpgradeRequired==true)
            {
                // ApplicationSettingsBase.Upgrade migrates stored user settings. The flag is then
                // cleared and saved so the migration runs only once.
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.IsUpgradeRequired = false;
                Properties.Settings.Default.Save();
            }
           
            // Writes the field rather than the property, so the setter's side effects (changing
            // page and saving the setting again) are skipped. The page therefore stays
            // SOUND_DEVICE whichever mode was stored, and only the notification is raised.
            isSoundNahimicAdvanMode = Properties.Settings.Default.EQAdvanMode;
            OnPropertyChanged("IsSoundNahimicAdvanMode");
        }

	    /// <summary>
        /// SoundManager
        /// </summary>
        public SoundManager SoundManager
        {
            get;
            private set;
        }

        /// <summary>
        /// SoundDeviceVM
        /// </summary>
        public SoundDeviceVM SoundDeviceVM
        {
            get;
            private set;
        }

        /// <summary>
        /// SoundEQVM
        /// </summary>
        public SoundEQVM SoundEQVM
        {
            get;
            private set;
        }

        /// <summary>
        /// SoundNahimicLibVM
        /// </summary>
        public SoundNahimicLibVM SoundNahimicLibVM
        {
            get;
            private set;
        }

        /// <summary>
        /// Notifies only on a real change.
        /// </summary>
        public bool IsSoundVisible
        {
            get
            {
                return isSoundVisible;
            }
            set
            {
                if (isSoundVisible != value)
                {
                    isSoundVisible = value;
                    OnPropertyChanged("IsSoundVisible");
                }
            }
        }

        #region NextPage/PrevPage
        //Next,Prev Navigation
        /// <summary>
        /// CmdSoundNextPage
        /// </summary>
        public ICommand CmdSoundNextPage
        {
            get;
            private set;
        }
        /// <summary>
        /// Chooses the toggle. Advanced mode, or a Nahimic SDK reported not ready, cycles
        /// Device/EQ; otherwise it cycles Device/Nahimic. Example: in quick mode with the SDK ready
        /// and SOUND_EQ current, NextPageQuick leaves SOUND_EQ, so the EQ block below runs again.
        /// </summary>
        private void OnSoundNextPage(object obj)
        {
            if (IsSoundNahimicAdvanMode) //EQ & Device UI
            {
                this.SoundManager.NextPage();
            }
            else  //Nahimic UI
            {
                if (this.SoundDeviceVM.IsNahimicSDKNotReady)
                {
                    this.SoundManager.NextPage();
                }
                else
                {
                    this.SoundManager.NextPageQuick();
                }
            }

            // The three checks are separate ifs, but only one can match the single resulting
            // function. A function outside these three changes no flag and no title.
            if (this.SoundManager.ProductFunction == ProductFunction.SOUND_DEVICE)
            {
                IsSoundDevice = true;
                IsSoundEQ = false;
                IsSoundNahimic = false;

                OnPropertyChanged("IsSoundDevice");
                OnPropertyChanged("IsSoundEQ");
                OnPropertyChanged("IsSoundNahimic");

                Nu_Audio_Titel = "Main";

                // On each forward move to the Device or EQ page, the EQ view model receives the
                // Windows flags held by the device view model.
                this.SoundEQVM.IsWindows7 = this.SoundDeviceVM.IsWindows7;
                this.SoundEQVM.IsWindows81 = this.SoundDeviceVM.IsWindows81;

            }

            if (this.SoundManager.ProductFunction == ProductFunction.SOUND_EQ)
            {
                IsSoundDevice = false;
                IsSoundEQ = true;
                IsSoundNahimic = false;

                OnPropertyChanged("IsSoundDevice");
                OnPropertyChanged("IsSoundEQ");
                OnPropertyChanged("IsSoundNahimic");

                Nu_Audio_Titel = "My Favorite";

                this.SoundEQVM.IsWindows7 = this.SoundDeviceVM.IsWindows7;
                this.SoundEQVM.IsWindows81 = this.SoundDeviceVM.IsWindows81;
            }

            if (this.SoundManager.ProductFunction == ProductFunction.SOUND_NAHIMIC)
            {
                IsSoundDevice = false;
                IsSoundEQ = false;
                IsSoundNahimic = true;

                // The Nahimic page shares the title used by the EQ page.
                Nu_Audio_Titel = "My Favorite";

                OnPropertyChanged("IsSoundDevice");
                OnPropertyChanged("IsSoundEQ");
                OnPropertyChanged("IsSoundNahimic");
            }
        }

        /// <summary>
        /// CmdSoundPrevPage
        /// </summary>
        public ICommand CmdSoundPrevPage
        {
            get;
            private set;
        }
        /// <summary>
        /// Mirror of OnSoundNextPage with the same mode and SDK choice, so previous and next land
        /// on the same page. Unlike the forward handler, it does not copy the Windows flags to the
        /// EQ view model.
        /// </summary>
        private void OnSoundPrevPage(object obj)
        {
            if (IsSoundNahimicAdvanMode) //EQ & Device UI
            {
                this.SoundManager.PrevPage();
            }
            else  //Nahimic UI
            {
                if (this.SoundDeviceVM.IsNahimicSDKNotReady)
                {
                    this.SoundManager.PrevPage();
                }
                else
                {
                    this.SoundManager.PrevPageQuick();
                }
            }

            if (this.SoundManager.ProductFunction == ProductFunction.SOUND_DEVICE)
            {
                IsSoundDevice = true;
                IsSoundEQ = false;
                IsSoundNahimic = false;

                OnPropertyChanged("IsSoundDevice");
                OnPropertyChanged("IsSoundEQ");
                OnPropertyChanged("IsSoundNahimic");

                Nu_Audio_Titel = "Main";
            }

            if (this.SoundManager.ProductFunction == ProductFunction.SOUND_EQ)
            {
                IsSoundDevice = false;
                IsSoundEQ = true;
                IsSoundNahimic = false;

                OnPropertyChanged("IsSoundDevice");
                OnPropertyChanged("IsSoundEQ");
                OnPropertyChanged("IsSoundNahimic");

                Nu_Audio_Titel = "My Favorite";
            }

            if (this.SoundManager.ProductFunction == ProductFunction.SOUND_NAHIMIC)
            {
                IsSoundDevice = false;
                // IsSoundEQ has no change notification of its own and relies on the calls below.
                IsSoundEQ = false;
                IsSoundNahimic = true;

                 Nu_Audio_Titel = "My Favorite";

                OnPropertyChanged("IsSoundDevice");
                OnPropertyChanged("IsSoundEQ");
                OnPropertyChanged("IsSoundNahimic");
            }

        }
        /// <summary>
        /// Page title bound by the view. The setter notifies on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public string Nu_Audio_Titel
        {
            get
            {
                return _nu_Audio_Titel;
            }
            set
            {
                _nu_Audio_Titel = value;
                OnPropertyChanged("Nu_Audio_Titel");
            }
        }
        private string _nu_Audio_Titel = "Main";

        #endregion


		#region 탭바로가기
		// 탭 바로가기 
		public ICommand CmdSelectDevicepage
        {
            get;
            private set;
        }
        /// <summary>
        /// Direct jump to the device page regardless of mode. ProductFunction is set first, so
        /// navigator Activated/Deactivated fire before the flags change.
        /// </summary>
        private void clickDevicepage(object obj)
        {
            this.SoundManager.ProductFunction = ProductFunction.SOUND_DEVICE;
            IsSoundDevice = true;
            IsSoundEQ = false;
            IsSoundNahimic = false;
			OnPropertyChanged("IsSoundNahimic");
			OnPropertyChanged("IsSoundDevice");
			OnPropertyChanged("IsSoundEQ");
            Nu_Audio_Titel = "Main";
        }

        public ICommand CmdSelectEQpage
        {
            get;
            private set;
        }
        /// <summary>
        /// Direct jump to the EQ page regardless of the advanced-mode setting or the SDK state.
        /// </summary>
        private void clickEQpage(object obj)
        {
            this.SoundManager.ProductFunction = ProductFunction.SOUND_EQ;
            IsSoundEQ = true;
            IsSoundDevice = false;
            IsSoundNahimic = false;
			OnPropertyChanged("IsSoundNahimic");
			OnPropertyChanged("IsSoundDevice");
			OnPropertyChanged("IsSoundEQ");
        }

		#endregion

		//Next,Prev bind
		private bool isSoundDevice = true; //UI User View - Devices
        /// <summary>
        /// Only the device flag starts true, matching the start page set in the constructor.
        /// </summary>
        private bool isSoundEQ = false; //UI User View - EQ
        private bool isSoundNahimic = false; //UI User View - Nahimic

        //Properties for UI User View
        public bool IsSoundDevice
        {
            // While the Nahimic SDK is reported not ready, the getter forces and returns true. The
            // device page therefore stays flagged even after a handler tried to clear it.
            get
            {
                if (this.SoundDeviceVM.IsNahimicSDKNotReady)
                {
                    isSoundDevice = true;
                }
                
                return isSoundDevice;
            }
            set
            {
                // An unchanged value is ignored. A change while the SDK is not ready becomes true
                // instead. Example: SDK not ready, a handler sets false, and the field ends true
                // and the setter returns early. No notification is raised here; callers raise it.
                if (isSoundDevice != value)
                {
                    if (this.SoundDeviceVM.IsNahimicSDKNotReady)
                    {
                        isSoundDevice = true;
                        return;
                    }

                    isSoundDevice = value;
                }

            }
        }
        public bool IsSoundEQ
        {
            get
            {
                return isSoundEQ;
            }
            set
            {
                isSoundEQ = value;
            }
        }
        /// <summary>
        /// Like IsSoundEQ, this raises no change notification. Every writer follows up with
        /// OnPropertyChanged for all three page flags.
        /// </summary>
        public bool IsSoundNahimic
        {
            get
            {
                return isSoundNahimic;

            }
            set
            {
                isSoundNahimic = value;
            }
        }
        private bool isSoundNahimicAdvanMode;
        /// <summary>
        /// Chooses between the advanced (Device/EQ) and quick (Device/Nahimic) layouts. Every
        /// assignment, even of the current value, changes the page, writes EQAdvanMode to the user
        /// settings and saves them.
        /// </summary>
        public bool IsSoundNahimicAdvanMode
        {
            get { return isSoundNahimicAdvanMode; }
            set
            {
                isSoundNahimicAdvanMode = value;

                if (isSoundNahimicAdvanMode == false)
                {
                    // Quick mode jumps to the Nahimic page. Through the manager this raises
                    // Activated(SOUND_NAHIMIC), which makes SoundNahimicLibVM show its view.
                    this.SoundManager.ProductFunction = ProductFunction.SOUND_NAHIMIC;
                    IsSoundEQ = false;
                    IsSoundDevice = false;
                    IsSoundNahimic = true;

                    Properties.Settings.Default.EQAdvanMode = false;
                    Properties.Settings.Default.Save();
                    OnPropertyChanged("IsSoundNahimic");
                    OnPropertyChanged("IsSoundDevice");
                    OnPropertyChanged("IsSoundEQ");
                }
                else
                {
                    // Advanced mode opens the EQ page rather than the device page.
                    this.SoundManager.ProductFunction = ProductFunction.SOUND_EQ;
                    IsSoundEQ = true;
                    IsSoundDevice = false;
                    IsSoundNahimic = false;

                    Properties.Settings.Default.EQAdvanMode = true;  //Update to config file
                    Properties.Settings.Default.Save();

                    OnPropertyChanged("IsSoundNahimic");
                    OnPropertyChanged("IsSoundDevice");
                    OnPropertyChanged("IsSoundEQ");
                }

                OnPropertyChanged("IsSoundNahimicAdvanMode");
            }
        }
        // Set기능
        public void DefSetting()
        {
            if (IsSoundVisible)
            {
                // The EQ reset is skipped in DSD mode. It clears the profile selection (index -1,
                // no list data), stores group 0 in the settings and sets all ten bands to 0.
                if (this.SoundManager.ProductFunction == ProductFunction.SOUND_EQ && !this.SoundEQVM.IsDSDMode)
                {
                    this.SoundEQVM.SelectionGroup = 0;
                    this.SoundEQVM.SelectProfileIndex = -1;
                    this.SoundEQVM.LoadListBoxData = null;
                    Properties.Settings.Default.EQGroup_Select = 0;
                    Properties.Settings.Default.Save();

                    this.SoundEQVM.Eq32HzVM = 0;
                    this.SoundEQVM.Eq64HzVM = 0;
                    this.SoundEQVM.Eq125HzVM = 0;
                    this.SoundEQVM.Eq250HzVM = 0;
                    this.SoundEQVM.Eq500HzVM = 0;
                    this.SoundEQVM.Eq1KHzVM = 0;
                    this.SoundEQVM.Eq2KHzVM = 0;
                    this.SoundEQVM.Eq4KHzVM = 0;
                    this.SoundEQVM.Eq8KHzVM = 0;
                    this.SoundEQVM.Eq16KHzVM = 0;

                }

                if (this.SoundManager.ProductFunction == ProductFunction.SOUND_DEVICE)
                {
                    // Device page defaults: mutes off, control levels 0, fixed left/right
                    // headphone levels, and every Nahimic effect toggle off.
                    this.SoundDeviceVM.HeadphoneDS1882mute = false;
                    this.SoundDeviceVM.SetHeadphone = 0;
                    this.SoundDeviceVM.SetMicDS1882Control = 0;
                    this.SoundDeviceVM.Headphone_DS1882_L = 38;
                    this.SoundDeviceVM.Headphone_DS1882_R = 38;
                    this.SoundDeviceVM.IsLineOutmute = false;
                    this.SoundDeviceVM.MICBoost = 0;

                    this.SoundDeviceVM.IsNahimicVolume = false;
                    this.SoundDeviceVM.IsNahimicNoise = false;
                    this.SoundDeviceVM.IsNahimicSurround = false;
                    this.SoundDeviceVM.IsNahimicReverb = false;
                    this.SoundDeviceVM.IsNahimicCompressor = false;

                }

                if (this.SoundManager.ProductFunction == ProductFunction.SOUND_NAHIMIC)
                {
                    // Nahimic page defaults: the three boosts are switched off and their fixed
                    // gain values are restored.
                    this.SoundDeviceVM.IsNahimicbassBoostState = false;
                    this.SoundDeviceVM.IsNahimicvoiceClarityState = false;
                    this.SoundDeviceVM.IsNahimicTrebleBoostState = false;

                    this.SoundDeviceVM.NahimicBassBoostGain = 50;
                    this.SoundDeviceVM.NahimicTrebleBoostGain = 33;
                    this.SoundDeviceVM.NahimicVoiceClarityGain = 33;
                }
            }
        }
        #region INavigator 멤버

        /// <summary>
        /// OnActivated
        /// </summary>
        public void OnActivated(object sender, ProductFunction pf)
        {
            // Only the SOUND function changes this section's visibility; any other function passed
            // in is ignored.
            if (pf == ProductFunction.SOUND)
            {
                IsSoundVisible = true;
            }
        }

        /// <summary>
        /// OnApply
        /// </summary>
        public void OnApply(object sender, ProductFunction pf)
        {
        }

        /// <summary>
        /// Hides the section when SOUND is the function being left.
        /// </summary>
        public void OnDeactivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SOUND)
            {
                IsSoundVisible = false;
            }
        }

        public void OnDefault(object sender, ProductFunction pf)
        {
        }

        /// <summary>
        /// OnLoad
        /// </summary>
        public void OnLoad(object sender, ProductFunction pf)
        {
        }

        /// <summary>
        /// Power-mode changes arrive through SystemEvents rather than the manager; nothing is done
        /// with them here.
        /// </summary>
        public void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
        }

        public void OnProfile(object sender, int index)
        {
        }

        public void OnProfileDelete(object sender, int index)
        {
        }

        public void OnProfileSave(object sender, int index)
        {
        }

        public void OnSave(object sender, ProductFunction pf)
        {
        }

        public void OnSwitch(object sender, SwitchFunction sf)
        {
        }
        #endregion

    }
}
