/*
 * Backs the basic setup page: reports the device firmware version, checks that the audio driver is
 * present at startup, and runs an update check against a remote text file. The check schedule and
 * the last-check time are restored from and saved to application settings. initialUpdate uses them
 * to decide whether to check at startup, and CmdCheckNow lets the user check at any time.
 * CheckNowAsync downloads and parses key=value lines, compares the remote version with the running
 * assembly's, then offers to download and run an installer or to open a product page.
 */
using Microsoft.Win32;
using MyNetLibrary.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Library.Enumeration;
using Library.Model;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Library.ViewModel
{
    public class SetupBasicVM : ViewModelBase, Interface.INavigator
    {
        private bool isSetupBasicVisible = false;

        public bool IsSetupBasicVisible
        {
            get
            {
                return this.isSetupBasicVisible;
            }
            set
            {
                if (this.isSetupBasicVisible != value)
                {
                    this.isSetupBasicVisible = value;
                    OnPropertyChanged("IsSetupBasicVisible");
                }
            }
        }

        /// <summary>
        /// The values equal the positions of the entries added to UpdateItems, so UpdateIndex
        /// serves as both the list index and the schedule type.
        /// </summary>
        public enum UpdateType { NEVER = 0, STARTUP = 1, DAILY = 2, WEEKLY = 3, MONTHLY = 4 };

        /// <summary>
        /// Reads and writes the setting directly, saving on every set and raising no change
        /// notification.
        /// </summary>
        public bool IsMinimized
        {
            get
            {
                return Properties.Settings.Default.StartMinimized;
            }
            set
            {
                Properties.Settings.Default.StartMinimized = value;
                Properties.Settings.Default.Save();
            }
        }
        public string CurFile
        {
            get { return curFile; }
            set { curFile = value; }
        }
        AudioLibModel usbLib = new AudioLibModel();
        AudioPcmModel AudioPcm = new AudioPcmModel();

        AudioASIOModel AudioASIO = AudioASIOModel.Instance;

        /// <summary>
        /// uNewFWversion is compared with the device's low version number in the constructor;
        /// uCurFWversion holds that device value.
        /// </summary>
        uint uNewFWversion = 50,uCurFWversion;
        string curFile = ".\\Firmware\\JALNOVEX_Audio_XMOS_20200205_Ver0x032_DFU_IS25LP016D.bin";

        /// <summary>
        /// _updateIndexReal tracks the saved schedule. _updateIndex starts at -1 so the first
        /// assignment in initialUpdate always counts as a change and runs its setter.
        /// </summary>
        int _updateIndexReal = (int)UpdateType.DAILY;
        int _updateIndex = -1;
        string _lastUpdate = "";

        string _updateURL = @"https://updates.example/nuaudiocard/update.txt";

        /// <summary>
        /// Filled by parseUpdateInfo. The values carry over between checks, so a key missing from a
        /// later reply keeps its earlier value.
        /// </summary>
        string _productVersion = "";
        string _productURL = "";
        string _fileURL = "";

        string _updateName = "JALNOVEX NU audio card";
        /// <summary>
        /// Format arguments are _updateName and the remote version. One of the two question texts
        /// is appended, depending on whether a file URL was given.
        /// </summary>
        string _formatDownload = "{0} v{1} is available for download.";
        string _msgDownloadFile = " Do you want to download and setup now?";
        string _msgDownloadPage = " Do you want to open the download page now?";
        bool _isCheckNowEnable = true;

        bool isNewFwVersion=false;

        String fwversion = "";

        /// <summary>
        /// Order matters: the firmware state is read first, UpdateItems must exist before
        /// initialUpdate clamps against its count, and the driver check runs last.
        /// </summary>
        public SetupBasicVM()
        {

            usbLib.GetFWVersion();
            Fwversion = usbLib.AudioDeviceFWVersion;

            uCurFWversion = usbLib.VersionLow;

            try
            {
                // Only VersionLow is compared. A device that reports 0 for both parts is never
                // flagged, whatever the comparison gave.
                if (uNewFWversion > uCurFWversion)
                    IsNewFwVersion = true;

                if ((usbLib.VersionHigh == 0)&&(usbLib.VersionLow == 0))
                    IsNewFwVersion = false;
            }
            catch { }

            UpdateItems = new ObservableCollection<string>();

            UpdateItems.Add("Never");
            UpdateItems.Add("On startup");
            UpdateItems.Add("On startup daily");
            UpdateItems.Add("On startup weekly");
            UpdateItems.Add("On startup monthly");

            // initialUpdate is async void and not awaited. It runs synchronously up to its first
            // await, so settings and CmdCheckNow are ready when the constructor continues, while
            // any network check finishes later.
            initialUpdate();//check update

            // A driver version of 0.0 shows a message box and then shuts the application down,
            // even if an update check started above is still pending.
            if (usbLib.GetDriverVersionMajor == 0 && usbLib.GetDriverVersionMinor == 0)
            {
                MessageBox.Show("JALNOVEX NU Audio driver failed to install correctly. Please reboot your computer and run the installer again.", "JALNOVEX NU Audio card", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, 0);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Stored values past the end of the list are clamped to the last entry, so a stored 7
        /// becomes 4, the monthly entry.
        /// </summary>
        private async void initialUpdate()
        {

            _updateIndexReal = (int)Properties.Settings.Default.General_UpdateType;
            _updateIndexReal    = (_updateIndexReal >= UpdateItems.Count) ? (UpdateItems.Count - 1) : _updateIndexReal;
            // Goes through the setter, which saves the clamped value back to settings.
            UpdateIndex         = _updateIndexReal;

            LastUpdate = Properties.Settings.Default.General_UpdateLast;

            CmdCheckNow = new RelayCommand(ClickCheckNow);
            // Runs the network check only when the schedule says it is due; otherwise the
            // constructor's check ends here.
            if (isTimeToUpdate()) await CheckNowAsync();
        }

        public ObservableCollection<String> UpdateItems { get; set; }

        /// <summary>
        /// On a change, saves the new schedule and keeps _updateIndexReal in step; repeating the
        /// current value does nothing.
        /// </summary>
        public int UpdateIndex
        {
            get
            {
                return this._updateIndex;
            }

            set
            {
                if (this._updateIndex != value)
                {
                    this._updateIndex = value;
                    OnPropertyChanged("UpdateIndex");

                    Properties.Settings.Default.General_UpdateType  = (uint)_updateIndex;
                    Properties.Settings.Default.Save();

                    //also update real
                    _updateIndexReal = _updateIndex;
                }
            }
        }

        private void applyUpdateType(Boolean isDefault = false)
        {
            int ivalue = _updateIndex;
            if (isDefault) ivalue = (int)UpdateType.DAILY;

            if (ivalue != _updateIndex)
            {
                UpdateIndex = ivalue;
            }

            if (ivalue == _updateIndexReal) return;

            Properties.Settings.Default.General_UpdateType = (uint)ivalue;
            Properties.Settings.Default.Save();
            _updateIndexReal = ivalue;
        }

        /// <summary>
        /// The getter adds a display prefix while the setter stores and saves the raw timestamp.
        /// Code that needs the raw text reads _lastUpdate.
        /// </summary>
        public String LastUpdate
        {
            get
            {
                return "Last checked on " + _lastUpdate;
            }

            set
            {
                this._lastUpdate = value;
                OnPropertyChanged("LastUpdate");

                Properties.Settings.Default.General_UpdateLast = _lastUpdate;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Maps the schedule index to a minimum age for the last check: 1, 7 or 30 days. Startup
        /// always checks; never and any out-of-range index never check.
        /// </summary>
        private Boolean isTimeToUpdate()
        {
            switch (UpdateIndex)
            {
                case (int)UpdateType.NEVER:
                    return false;

                case (int)UpdateType.STARTUP:
                    return true;

                case (int)UpdateType.DAILY:
                    return isOnTime(1);

                case (int)UpdateType.WEEKLY:
                    return isOnTime(7);

                case (int)UpdateType.MONTHLY:
                    return isOnTime(30);
                default:
                    return false;
            }
        }
        /// <summary>
        /// Due when the saved timestamp is at least days old or does not parse in the exact format.
        /// With days = 7, a check 6.9 days ago gives false and one 7.0 days ago gives true.
        /// </summary>
        private Boolean isOnTime(uint days)
        {
            Boolean bOK = true;
            DateTime value;

            if (LastUpdate.Length > 0)
            {
                // The escaped slashes are literal, matching the text written in
                // getUpdateInfoAsync, so the saved value parses back under the invariant culture.
                if (DateTime.TryParseExact(_lastUpdate, "MM\\/dd\\/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out value))
                {
                    TimeSpan diff  = DateTime.Now.Subtract(value);
                    if (diff.TotalDays < days) bOK = false;
                }
            }
            return bOK;
        }


        /// <summary>
        /// Returns true only when the download and the parse both complete; any exception is shown
        /// in a message box and yields false.
        /// </summary>
        private async Task<Boolean> getUpdateInfoAsync()
        {
            Boolean bOK = false;
            // Ensure connection to a secure URL
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Create a new WebClient Instance.
            WebClient client = new WebClient();

            try
            {
                var stream = await client.OpenReadTaskAsync(_updateURL);
                string result;
                using (var reader = new StreamReader(stream))
                {
                    result = await reader.ReadToEndAsync();
                }
                stream.Close();

                // Stamped before parsing, so a parse exception still leaves the new time saved
                // even though the method returns false.
                LastUpdate = DateTime.Now.ToString("MM\\/dd\\/yyyy HH:mm");

                parseUpdateInfo(result);
                bOK = true;

            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }

            // Disposed after the try/catch so the client is released on both outcomes.
            client.Dispose();

            return bOK;
        }

        /// <summary>
        /// Reads each line as key=value, matching a key anywhere in the line and testing
        /// ProductVersion, then ProductURL, then FileURL; only the first key found applies.
        /// Splitting at the first '=' keeps any later '=' in the value, so "FileURL = a=b" yields
        /// "a=b". A matching line with no '=' throws IndexOutOfRangeException, which
        /// getUpdateInfoAsync catches.
        /// </summary>
        private void parseUpdateInfo(string info)
        {
            string[] values;

            using (StringReader reader = new StringReader(info))
            {
                String line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        if (line.Contains("ProductVersion"))
                        {
                            values          = line.Split(new[] { '=' }, 2);
                            _productVersion = values[1].Trim();
                        }
                        else if (line.Contains("ProductURL"))
                        {
                            values      = line.Split(new[] { '=' }, 2);
                            _productURL = values[1].Trim();
                        }
                        else if (line.Contains("FileURL"))
                        {
                            values  = line.Split(new[] { '=' }, 2);
                            _fileURL = values[1].Trim();
                        }
                    }
                }
            }
        }

        public ICommand CmdCheckNow
        {
            get;  private set;
        }

        /// <summary>
        /// Declared async void to fit RelayCommand's action; exceptions from CheckNowAsync are not
        /// returned to the caller.
        /// </summary>
        public async void ClickCheckNow(object obj)
        {
            await CheckNowAsync();
        }

        /// <summary>
        /// Cleared for the whole check so the button cannot start a second one; notifies on every
        /// set.
        /// </summary>
        public bool IsCheckNowEnable
        {
            get
            {
                return this._isCheckNowEnable;
            }

            set
            {
                this._isCheckNowEnable = value;
                OnPropertyChanged("IsCheckNowEnable");
            }
        }

        /// <summary>
        /// Disables the button, fetches the update info, and acts only when the remote version is
        /// newer. With a file URL it offers to download and run the installer; otherwise it offers
        /// the product page. The button is re-enabled on every path that returns normally.
        /// </summary>
        public async Task CheckNowAsync()
        {

            IsCheckNowEnable = false;

            if (await getUpdateInfoAsync())
            {
                if (isNewVersion())
                {
                    string msg = string.Format(_formatDownload, _updateName, _productVersion);
                    if (_fileURL.Length > 0)
                    {
                        msg += _msgDownloadFile;
                        DialogResult dialogResult = MessageBox.Show(msg, "JALNOVEX NU audio card", MessageBoxButtons.YesNo);

                        if (dialogResult == DialogResult.Yes)
                        {
                            // Ensure connection to a secure URL
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                            // A fixed name in the temp folder, so each download replaces the
                            // previous file.
                            string tmpFile = System.IO.Path.GetTempPath() + "setup.exe";
                            try
                            {
                                using (System.IO.Stream file = System.IO.File.Create(tmpFile))
                                {
                                    // Create a new WebClient Instance.
                                    WebClient client = new WebClient();

                                    var stream = await client.OpenReadTaskAsync(_fileURL);
                                    await stream.CopyToAsync(file);
                                    // Both streams are closed before Process.Start, so this
                                    // process no longer holds the file open for writing when the
                                    // installer runs; the application is then asked to shut down.
                                    file.Close();
                                    stream.Close();
                                    client.Dispose();

                                    Process.Start(tmpFile);

                                    Application.Current.Shutdown();
                                }
                            }
                            catch (Exception ex) { MessageBox.Show(ex.Message); }
                        }
                    }
                    else
                    {
                        msg += _msgDownloadPage;
                        DialogResult dialogResult = MessageBox.Show(msg, "JALNOVEX NU audio card", MessageBoxButtons.YesNo);

                        if (dialogResult == DialogResult.Yes)
                        {
                            try
                            {
                                // Hands the product URL to Process.Start; a failure is shown and
                                // the application keeps running.
                                Process.Start(_productURL);
                            }
                            catch (Exception ex) { MessageBox.Show(ex.Message); }
                        }
                    }
                }
            }
            IsCheckNowEnable = true;
        }

        private Boolean isNewVersion()
        {
            string thisAppVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            int last = thisAppVersion.LastIndexOf('.');
            thisAppVersion = thisAppVersion.Substring(0, last);

            Version remoteVersion, localVersion;
            if (Version.TryParse(_productVersion, out remoteVersion) && Version.TryParse(thisAppVersion, out localVersion))
                return remoteVersion > localVersion;

            if (_productVersion.CompareTo(thisAppVersion) > 0) return true;

            return false;
        }

        /// <summary>
        /// Set once in the constructor and raises no change notification, so later assignments
        /// would not reach bindings.
        /// </summary>
        public string Fwversion
        {
            get
            {
                return this.fwversion;
            }
            set
            {
                this.fwversion = value;
            }
        }

        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
        public bool IsNewFwVersion
        {
            get 
            { 
                return this.isNewFwVersion; 
            }
            set 
            {
                this.isNewFwVersion = value;
                OnPropertyChanged("IsNewFwVersion");
            }
        }

        /// <summary>
        /// Reacts only to the basic setup function; any other value leaves visibility unchanged.
        /// </summary>
        public void OnActivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SETUP_BASIC)
            {
                IsSetupBasicVisible = true;
            }
        }

        public void OnApply(object sender, ProductFunction pf)
        {
            throw new NotImplementedException();
        }

        public void OnDeactivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.SETUP_BASIC)
            {
                IsSetupBasicVisible = false;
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
