/*
 * Top-level view model for the setup area. It creates the page manager and both page view models,
 * registers the pages and starts on the basic page. The next and previous commands move the
 * manager, then copy its current page into IsSetupBasic, IsSetupAdvanced and the page title.
 * IsSetupVisible follows activation of the SETUP function, and DefSetting reaches the advanced
 * page only while that page is both visible and current.
 */
using System;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Threading;

using Library; 
using Library.Enumeration;
using Library.Model;
using MyNetLibrary.ViewModel;
using Library.Interface;

namespace Library.ViewModel
{
    public class SetupVM : ViewModelBase, INavigator
    {
        /// <summary>
        /// View Manager
        /// </summary>
        public SetupManager SetupManager { get; private set; }

        /// <summary>
        /// Markedly View Model
        /// </summary>
        public SetupBasicVM SetupBasicVM { get; private set; }
        public SetupAdvancedVM SetupAdvancedVM { get; private set; }

        bool isSetupVisible = false;

        public bool IsSetupVisible
        {
            get
            {
                return this.isSetupVisible;
            }
            set
            {
                if (this.isSetupVisible != value)
                {
                    this.isSetupVisible = value;
                    OnPropertyChanged("IsSetupVisible");
                }
            }
        }

        /// <summary>
        /// These start values match the basic page the constructor selects, and the title starts as
        /// "Setup" for the same reason.
        /// </summary>
        bool isSetupBasic = true;
        bool isSetupAdvanced = false;
        string _nu_Audio_Titel = "Setup";

        /// <summary>
        /// Each page view model is created and registered before the first page is chosen. Creating
        /// SetupBasicVM can end the application when its driver check fails, and creating
        /// SetupAdvancedVM reads the ASIO driver once.
        /// </summary>
        public SetupVM()
        {
            this.SetupManager = new SetupManager();
            
            this.SetupBasicVM = new SetupBasicVM();
            this.SetupManager.Register(SetupBasicVM);
            
            this.SetupAdvancedVM = new SetupAdvancedVM();
            this.SetupManager.Register(SetupAdvancedVM);

            this.SetupManager.ProductFunction = ProductFunction.SETUP_BASIC;

            CmdSetupNextPage = new RelayCommand(OnSetupNextPage);
            CmdSetupPrevPage = new RelayCommand(OnSetupPrevPage);

        }

        public ICommand CmdSetupNextPage 
        { 
            get; 
            private set;
        }

        /// <summary>
        /// Because SetupManager toggles between two pages, this handler and OnSetupPrevPage end on
        /// the same page from the same start. The flag setters raise no notifications, so both
        /// changes are announced here after both fields are updated.
        /// </summary>
        private void OnSetupNextPage(Object obj)
        {
            this.SetupManager.NextPage();
            if (this.SetupManager.ProductFunction == ProductFunction.SETUP_BASIC)
            {
                IsSetupBasic = true;
                IsSetupAdvanced = false;
                OnPropertyChanged("IsSetupBasic");
                OnPropertyChanged("IsSetupAdvanced");
                Nu_Audio_Titel = "Setup";
            }
            if (this.SetupManager.ProductFunction == ProductFunction.SETUP_ADVENCED)
            {
                IsSetupBasic = false;
                IsSetupAdvanced = true;
                OnPropertyChanged("IsSetupBasic");
                OnPropertyChanged("IsSetupAdvanced");
                Nu_Audio_Titel = "Advanced";
            }

        }

        public ICommand CmdSetupPrevPage
        {
            get;
            private set;
        }

        /// <summary>
        /// Mirrors OnSetupNextPage after the manager moves: it sets both flags, announces them,
        /// then sets the title.
        /// </summary>
        private void OnSetupPrevPage(Object obj)
        {
            this.SetupManager.PrevPage();
            if (this.SetupManager.ProductFunction == ProductFunction.SETUP_BASIC)
            {
                IsSetupBasic = true;
                IsSetupAdvanced = false;
                OnPropertyChanged("IsSetupBasic");
                OnPropertyChanged("IsSetupAdvanced");
                Nu_Audio_Titel = "Setup";
            }
            if (this.SetupManager.ProductFunction == ProductFunction.SETUP_ADVENCED)
            {
                IsSetupBasic = false;
                IsSetupAdvanced = true;
                OnPropertyChanged("IsSetupBasic");
                OnPropertyChanged("IsSetupAdvanced");
                Nu_Audio_Titel = "Advanced";
            }
        }


        /// <summary>
        /// Neither flag setter notifies, so callers must raise IsSetupBasic and IsSetupAdvanced
        /// themselves, as the page handlers do.
        /// </summary>
        public bool IsSetupBasic
        {
            get 
            { 
                return this.isSetupBasic; 
            }
            set 
            {
                if (this.isSetupBasic != value)
                {
                    this.isSetupBasic = value;
                }
            }
        }

        public bool IsSetupAdvanced
        {
            get 
            {
                return this.isSetupAdvanced; 
            }
            set 
            { 
                this.isSetupAdvanced = value; 
            }
        }

        /// <summary>
        /// Resets only when the setup area is visible and showing the advanced page; otherwise the
        /// call does nothing.
        /// </summary>
        public void DefSetting()
        {
            if(this.IsSetupVisible && this.SetupManager.ProductFunction == ProductFunction.SETUP_ADVENCED)
                this.SetupAdvancedVM.DefSetting();
        }

        /// <summary>
        /// Notifies on every set, so each page switch reports the title even when it is unchanged.
        /// </summary>
        public string Nu_Audio_Titel
        {
            get
            {
                return this._nu_Audio_Titel;
            }
            set
            {
                this._nu_Audio_Titel = value;
                OnPropertyChanged("Nu_Audio_Titel"); 
            }
        }

        /// <summary>
        /// Reacts only to the SETUP function; other values leave visibility unchanged, and
        /// IsSetupVisible in turn gates DefSetting.
        /// </summary>
        public void OnActivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SETUP)
            {
                IsSetupVisible = true;
            }
        }

        public void OnApply(object sender, ProductFunction pf)
        {
            throw new NotImplementedException();
        }

        public void OnDeactivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SETUP)
            {
                IsSetupVisible = false;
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
