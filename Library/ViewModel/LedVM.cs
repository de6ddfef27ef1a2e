/*
 * Connects the LED settings page to an LED device model and to the saved application settings.
 * Each LED mode has its own stored parameter set: timings, direction, filter, three brightness
 * levels and three colours. Selecting a mode through LedMode loads that set, or creates defaults
 * if it is missing. The loaded values are then pushed through the public setters. Every setter
 * sends its value to the device model, copies it into the working profile and saves the whole
 * profile list. OnActivated and OnDeactivated show and hide the page, while DefSetting resets
 * every stored mode and returns to Rainbow.
 */
using Library.Enumeration;
using Library.Interface;
using Library.Model;
using MyNetLibrary.ViewModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Drawing;
using Library.Properties;

namespace Library.ViewModel
{
    public class LedVM : ViewModelBase, INavigator
    {
        private INavigate navigate;
        public INavigate Navigate { get { return navigate; } set { navigate = value; } }
        /// <summary>
        /// Receives every value the page sends; the LedMode getter also reads the current selection
        /// back from it rather than from the ledMode field.
        /// </summary>
        private AudioLedModel myLedMode = new AudioLedModel();
        /// <summary>
        /// Working parameter set for the selected mode; each setter writes into it and
        /// OnPropertyChangedAllLedCommand copies it back into the stored list.
        /// </summary>
        private LEDModeProfile modeProfiles;
        private bool isLedVisible;
        private int ledMode;
        bool isStaticOFF;
        /// <summary>
        /// Read when the object is created, before the constructor's upgrade step, which reads it
        /// again afterwards.
        /// </summary>
        LedProfile ledProfile = Settings.Default.LED_mode_index;
        /// <summary>
        /// Upper and lower bounds used by every timing setter to invert a time into the value sent
        /// to the device.
        /// </summary>
        ulong timerMax = 3000;
        ulong timerMix = 100;
        /// <summary>
        /// These starting values do not last, because the constructor's LedMode assignment sets
        /// every timing again.
        /// </summary>
        ulong fadeInTime = 3000;
        ulong fadeOutTime = 3000;
        ulong speedATime;
        ulong speedBTime;
        ulong speedOnTime;
        ulong speedOffTime;
        int brightnessA = 255;
        int brightnessB = 255;
        int brightnessC = 255;
        byte direction = 0x00;
        byte filter = 0x00;

        private string _btncolorA;
        private string _btncolorB;
        private string _btncolorC;
        private Color _colorA;
        private Color _colorB;
        private Color _colorC;

        AudioLibModel usbLib = new AudioLibModel();

        public LedVM()
        {
            CmdColorA = new RelayCommand(clickColorA);
            CmdColorB = new RelayCommand(clickColorB);
            CmdColorC = new RelayCommand(clickColorC);

            // The upgrade step runs before the profile is used, so the LED profiles pulled in by
            // the upgrade are the ones restored and saved again.
            if (Settings.Default.IsUpgradeRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.IsUpgradeRequired = false;
                Settings.Default.Save();
                ledProfile = Settings.Default.LED_mode_index;
            }

            // No saved profile: the new profile starts with no items, so selecting Rainbow finds
            // no entry and the LedMode setter creates one with defaults.
            if (ledProfile == null)
            {
                ledProfile = new LedProfile();
                LedMode = (int)LedType.Rainbow;
            }
            else
            {
                LedMode = Settings.Default.LED_select;
            }
        }

        public bool IsLedVisible
        {
            get { return isLedVisible; }
            set
            {
                if (isLedVisible != value)
                {
                    isLedVisible = value;
                    OnPropertyChanged(nameof(IsLedVisible));
                }
            }
        }

        /// <summary>
        /// The getter returns the selection held by the device model, so it matches the last value
        /// the setter stored there.
        /// </summary>
        public int LedMode
        {
            get
            {
                ledMode = myLedMode.SelectLed_Mode;
                return ledMode;
            }
            set
            {
                // Creating a missing list lets the search loop and the Add below work on a profile
                // that was never filled.
                if (ledProfile != null)
                {
                    if (ledProfile.Items == null)
                    {
                        ledProfile.Items = new System.Collections.Generic.List<LEDModeProfile>();
                    }
                }
                ledMode = value;
                // Stores the selection so the next start restores the same mode in the
                // constructor.
                Settings.Default.LED_select = ledMode;
                myLedMode.SelectLed_Mode = ledMode;
                bool found = false;
                for (int i = 0; i < ledProfile.Items.Count; i++)
                {
                    if (ledProfile.Items[i]._mode == ledMode)
                    {
                        // Each assignment goes through a public setter, so loading a mode also
                        // sends every value to the device and saves the profile once per property;
                        // the colour setters do nothing when the colour is unchanged.
                        modeProfiles = ledProfile.Items[i];
                        FadeInTime = modeProfiles._fadeInTime;
                        FadeOutTime = modeProfiles._fadeOutTime;
                        SpeedATime = modeProfiles._speedATime;
                        SpeedBTime = modeProfiles._speedBTime;
                        SpeedOnTime = modeProfiles._speedOnTime;
                        SpeedOffTime = modeProfiles._speedOffTime;
                        Direction = modeProfiles._direction_27;
                        Filter = modeProfiles._filter_29;
                        BrightnessA = modeProfiles._brightnessA_34;
                        BrightnessB = modeProfiles._brightnessB_40;
                        BrightnessC = modeProfiles._brightnessC_46;

                        CmdColorAViewModel = Color.FromArgb(modeProfiles._colorA_R, modeProfiles._colorA_G, modeProfiles._colorA_B);
                        CmdColorBViewModel = Color.FromArgb(modeProfiles._colorB_R, modeProfiles._colorB_G, modeProfiles._colorB_B);
                        CmdColorCViewModel = Color.FromArgb(modeProfiles._colorC_R, modeProfiles._colorC_G, modeProfiles._colorC_B);

                        // Builds a WPF colour string with full alpha from the stored bytes, e.g.
                        // R=0, G=0, B=255 gives "#FF0000FF".
                        BtnColorA = "#FF" + modeProfiles._colorA_R.ToString("X02") + modeProfiles._colorA_G.ToString("X02") + modeProfiles._colorA_B.ToString("X02");
                        BtnColorB = "#FF" + modeProfiles._colorB_R.ToString("X02") + modeProfiles._colorB_G.ToString("X02") + modeProfiles._colorB_B.ToString("X02");
                        BtnColorC = "#FF" + modeProfiles._colorC_R.ToString("X02") + modeProfiles._colorC_G.ToString("X02") + modeProfiles._colorC_B.ToString("X02");
                        found = true;
                    }
                }
                // A mode with no stored entry gets the current working set, tagged with this mode,
                // added to the list before the default values below are written into it.
                if (!found)
                {
                    modeProfiles._mode = ledMode;
                    ledProfile.Items.Add(modeProfiles);

                    // 顏色初始值
                    CmdColorAViewModel = Color.FromArgb(0, 0, 255);
                    CmdColorBViewModel = Color.FromArgb(0, 255, 00);
                    CmdColorCViewModel = Color.FromArgb(255, 0, 0);

                    // Same defaults as the colours above, in text form: A "#FF0000FF", B
                    // "#FF00FF00", C "#FFFF0000".
                    BtnColorA = "#FF" + 0.ToString("X02") + 0.ToString("X02") + 255.ToString("X02");
                    BtnColorB = "#FF" + 0.ToString("X02") + 255.ToString("X02") + 0.ToString("X02");
                    BtnColorC = "#FF" + 255.ToString("X02") + 0.ToString("X02") + 0.ToString("X02");

                    // Only Mist departs from the defaults, turning colour B black; every other
                    // listed mode keeps them.
                    switch (ledMode)
                    {
                        case (int)LedType.Mist:
                            CmdColorBViewModel = Color.FromArgb(0, 0, 0);
                            BtnColorB = "#FF" + 0.ToString("X02") + 0.ToString("X02") + 0.ToString("X02");
                            break;
                        case (int)LedType.OFF:
                            break;
                        case (int)LedType.ON:
                            break;
                        case (int)LedType.Pluse:
                            break;
                        case (int)LedType.Breathing:
                            break;
                        case (int)LedType.Rainbow:
                            break;
                        case (int)LedType.Wave:
                            break;
                        case (int)LedType.Sonic:
                            break;
                        case (int)LedType.Lightning:
                            break;
                        case (int)LedType.Firework:
                            break;
                        case (int)LedType.Frequency:
                            break;
                    }

                    // New modes start every timing at the lower bound TimerMix (100), which the
                    // setters encode as 3000 for the device.
                    FadeInTime = TimerMix;
                    FadeOutTime = TimerMix;
                    SpeedATime = TimerMix;
                    SpeedBTime = TimerMix;
                    SpeedOnTime = TimerMix;
                    SpeedOffTime = TimerMix;
                    Direction = 0x00;
                    Filter = 0x00;
                    BrightnessA = 255;
                    BrightnessB = 255;
                    BrightnessC = 255;
                }
                OnPropertyChanged(nameof(LedMode));
                // Saves the profile list after the selection and any loaded or default values are
                // in place.
                OnPropertyChangedAllLedCommand();
            }
        }

        /// <summary>
        /// Read-only bounds shared by the timing setters' encoding; they are never changed.
        /// </summary>
        public ulong TimerMax { get => timerMax; }
        public ulong TimerMix { get => timerMix; }

        /// <summary>
        /// The numeric values of these members are what _mode in each stored entry and the
        /// LED_select setting hold.
        /// </summary>
        public enum LedType
        {
            OFF,            // mode 0
            ON,             // mode 1
            Pluse,          // mode 2
            Breathing,      // mode 3
            Rainbow,        // mode 4
            Wave,           // mode 5
            Mist,           // mode 6
            Sonic,          // mode 7
            Lightning,      // mode 8
            Firework,       // mode 9
            Frequency       // mode 10
        }

        /// <summary>
        /// Clears a flag on the device model, then replaces the stored entry whose mode matches the
        /// current selection with the working set and saves all modes to the settings.
        /// </summary>
        private void OnPropertyChangedAllLedCommand()
        {
            myLedMode.SetFlagTo0();
            if (ledProfile != null)
            {
                // Matching uses the LedMode getter, that is, the device model's selection, which
                // the LedMode setter updates before it loads values.
                for (int i = 0; i < ledProfile.Items.Count; i++)
                {
                    if (ledProfile.Items[i]._mode == LedMode)
                    {
                        ledProfile.Items[i] = modeProfiles;
                    }
                }
                Settings.Default.LED_mode_index = ledProfile;
                Settings.Default.Save();
            }
        }

        public bool IsStaticOFF { get => isStaticOFF; set => isStaticOFF = value; }

        /// <summary>
        /// Time setters share one scheme: the device receives TimerMax - value + TimerMix as a high
        /// byte and a low byte, so longer times send smaller numbers.
        /// </summary>
        public ulong FadeInTime
        {
            get => fadeInTime;
            set
            {
                fadeInTime = value;
                // Example: value 100 gives 3000 - 100 + 100 = 3000 = 0x0BB8, sent as 0x0B and
                // 0xB8; value 3000 gives 100, sent as 0x00 and 0x64.
                myLedMode.SetFadeInvalue((byte)((TimerMax - value + TimerMix) >> 8), (byte)((TimerMax - value + TimerMix) & 0xff));
                modeProfiles._fadeInTime = fadeInTime;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(FadeInTime));
            }
        }

        public ulong FadeOutTime
        {
            get => fadeOutTime;
            set
            {
                fadeOutTime = value;
                myLedMode.SetFadeOutvalue((byte)((TimerMax - value + TimerMix) >> 8), (byte)((TimerMax - value + TimerMix) & 0xff));
                modeProfiles._fadeOutTime = fadeOutTime;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(FadeOutTime));
            }
        }

        public ulong SpeedATime
        {
            get => speedATime;
            set
            {
                speedATime = value;
                // Breathing uses one speed for both phases, so changing A also sets B to the same
                // time.
                if (ledMode == (int)LedType.Breathing)
                {
                    SpeedBTime = value;
                }
                // Mist ties speed B and both fade times to speed A; these nested setters run, and
                // save, before speed A itself is sent.
                if (ledMode == (int)LedType.Mist)
                {
                    SpeedBTime = value;
                    FadeInTime = value;
                    FadeOutTime = value;
                }
                myLedMode.SetSpeedAtime((byte)((TimerMax - value + TimerMix) >> 8), (byte)((TimerMax - value + TimerMix) & 0xff));
                modeProfiles._speedATime = speedATime;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(SpeedATime));
            }
        }

        public ulong SpeedBTime
        {
            get => speedBTime;
            set
            {
                speedBTime = value;
                myLedMode.SetSpeedBtime((byte)((TimerMax - value + TimerMix) >> 8), (byte)((TimerMax - value + TimerMix) & 0xff));
                modeProfiles._speedBTime = speedBTime;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(SpeedBTime));
            }
        }

        public ulong SpeedOnTime
        {
            get => speedOnTime;
            set
            {
                speedOnTime = value;
                // Pulse keeps the on and off times equal, so setting the on time also sets the off
                // time.
                if (ledMode == (int)LedType.Pluse)
                {
                    SpeedOffTime = speedOnTime;
                }
                myLedMode.SetSpeedONtime((byte)((TimerMax - value + TimerMix) >> 8), (byte)((TimerMax - value + TimerMix) & 0xff));
                modeProfiles._speedOnTime = speedOnTime;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(SpeedOnTime));
            }
        }

        public ulong SpeedOffTime
        {
            get => speedOffTime;
            set
            {
                speedOffTime = value;
                myLedMode.SetSpeedOFFtime((byte)((TimerMax - value + TimerMix) >> 8), (byte)((TimerMax - value + TimerMix) & 0xff));
                modeProfiles._speedOffTime = speedOffTime;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(SpeedOffTime));
            }
        }

        /// <summary>
        /// Direction and Filter pass their byte to the device unchanged and store it in the working
        /// set.
        /// </summary>
        public byte Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                myLedMode.SetDirection(direction);
                modeProfiles._direction_27 = direction;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(Direction));
            }
        }

        public byte Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                myLedMode.SetFilter(filter);
                modeProfiles._filter_29 = filter;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(Filter));
            }
        }

        /// <summary>
        /// Holds the "#AARRGGBB" text of colour A for the page; an unchanged value raises no
        /// notification.
        /// </summary>
        public string BtnColorA
        {
            get { return _btncolorA; }
            set
            {
                if (_btncolorA != value)
                {
                    _btncolorA = value;
                    // Tells the navigator registered through Navigate that this page changed; with
                    // none set, only the property notification is raised.
                    if (navigate != null)
                    {
                        navigate.OnNavigatorChanged(this);
                    }
                    OnPropertyChanged(nameof(BtnColorA));
                }
            }
        }

        public string BtnColorB
        {
            get { return _btncolorB; }
            set
            {
                if (_btncolorB != value)
                {
                    _btncolorB = value;
                    if (navigate != null)
                    {
                        navigate.OnNavigatorChanged(this);
                    }
                    OnPropertyChanged(nameof(BtnColorB));
                }
            }
        }

        public string BtnColorC
        {
            get { return _btncolorC; }
            set
            {
                if (_btncolorC != value)
                {
                    _btncolorC = value;
                    if (navigate != null)
                    {
                        navigate.OnNavigatorChanged(this);
                    }
                    OnPropertyChanged(nameof(BtnColorC));
                }
            }
        }

        /// <summary>
        /// Holds colour A; only a different value reaches the device and the working set, as both
        /// the Color and its separate R, G, B bytes.
        /// </summary>
        public Color CmdColorAViewModel
        {
            get { return _colorA; }
            set
            {
                if (_colorA != value)
                {
                    _colorA = value;
                    myLedMode.SetColorA(_colorA);
                    modeProfiles.colorA = _colorA;
                    modeProfiles._colorA_R = _colorA.R;
                    modeProfiles._colorA_G = _colorA.G;
                    modeProfiles._colorA_B = _colorA.B;
                    OnPropertyChangedAllLedCommand();

                }
            }
        }
        public ICommand CmdColorA { get; private set; }
        /// <summary>
        /// Shows a modal colour picker; cancelling leaves colour A and its button text unchanged.
        /// </summary>
        private void clickColorA(object obj)
        {
            ColorDialog _color = new ColorDialog();
            if (_color.ShowDialog() == DialogResult.OK)
            {
                // Rebuilding from R, G and B alone gives the colour full alpha, matching the "#FF"
                // prefix of the button text.
                CmdColorAViewModel = Color.FromArgb(_color.Color.R, _color.Color.G, _color.Color.B);
                BtnColorA = "#FF" + _color.Color.R.ToString("X02") + _color.Color.G.ToString("X02") + _color.Color.B.ToString("X02");
            }
        }

        public Color CmdColorBViewModel
        {
            get { return _colorB; }
            set
            {
                if (_colorB != value)
                {
                    _colorB = value;
                    myLedMode.SetColorB(_colorB);
                    modeProfiles.colorB = _colorB;
                    modeProfiles._colorB_R = _colorB.R;
                    modeProfiles._colorB_G = _colorB.G;
                    modeProfiles._colorB_B = _colorB.B;
                    OnPropertyChangedAllLedCommand();
                }
            }
        }
        public ICommand CmdColorB { get; private set; }
        private void clickColorB(object obj)
        {
            ColorDialog _color = new ColorDialog();
            if (_color.ShowDialog() == DialogResult.OK)
            {
                CmdColorBViewModel = Color.FromArgb(_color.Color.R, _color.Color.G, _color.Color.B);
                BtnColorB = "#FF" + _color.Color.R.ToString("X02") + _color.Color.G.ToString("X02") + _color.Color.B.ToString("X02");
            }
        }

        public Color CmdColorCViewModel
        {
            get { return _colorC; }
            set
            {
                if (_colorC != value)
                {
                    _colorC = value;
                    myLedMode.SetColorC(_colorC);
                    modeProfiles.colorC = _colorC;
                    modeProfiles._colorC_R = _colorC.R;
                    modeProfiles._colorC_G = _colorC.G;
                    modeProfiles._colorC_B = _colorC.B;
                    OnPropertyChangedAllLedCommand();
                }
            }
        }
        public ICommand CmdColorC { get; private set; }
        private void clickColorC(object obj)
        {
            ColorDialog _color = new ColorDialog();
            if (_color.ShowDialog() == DialogResult.OK)
            {
                CmdColorCViewModel = Color.FromArgb(_color.Color.R, _color.Color.G, _color.Color.B);
                BtnColorC = "#FF" + _color.Color.R.ToString("X02") + _color.Color.G.ToString("X02") + _color.Color.B.ToString("X02");
            }
        }

        /// <summary>
        /// Brightness values are cast to byte for the device and the stored set, so only 0 to 255
        /// pass unchanged; Breathing also copies A into B.
        /// </summary>
        public int BrightnessA
        {
            get => brightnessA;
            set
            {
                brightnessA = value;
                if (ledMode == (int)LedType.Breathing)
                {
                    BrightnessB = brightnessA;
                }
                myLedMode.SetBrightnessA((byte)(brightnessA));
                modeProfiles._brightnessA_34 = (byte)brightnessA;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(BrightnessA));
            }
        }

        public int BrightnessB
        {
            get => brightnessB;
            set
            {
                brightnessB = value;
                myLedMode.SetBrightnessB((byte)(brightnessB));
                modeProfiles._brightnessB_40 = (byte)brightnessB;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(BrightnessB));
            }
        }

        public int BrightnessC
        {
            get => brightnessC;
            set
            {
                brightnessC = value;
                myLedMode.SetBrightnessC((byte)(brightnessC));
                modeProfiles._brightnessC_46 = (byte)brightnessC;
                OnPropertyChangedAllLedCommand();
                OnPropertyChanged(nameof(BrightnessC));
            }
        }

        /// <summary>
        /// Writes the same default set into every stored entry, saves the settings, and then
        /// selects Rainbow so the page and device reload from those defaults.
        /// </summary>
        public void DefSetting()
        {
            if (ledProfile != null)
            {
                for (int i = 0; i < ledProfile.Items.Count; i++)
                {
                    // Each entry gets the index of its list position as its mode, so the stored
                    // modes become 0 to Count - 1.
                    modeProfiles._mode = i;
                    modeProfiles._fadeInTime = 100;
                    modeProfiles._fadeOutTime = 100;
                    modeProfiles._speedATime = 100;
                    modeProfiles._speedBTime = 100;
                    modeProfiles._speedOnTime = 100;
                    modeProfiles._speedOffTime = 100;
                    modeProfiles._direction_27 = 0x00;
                    modeProfiles._filter_29 = 0x00;
                    modeProfiles._brightnessA_34 = 255;
                    modeProfiles._brightnessB_40 = 255;
                    modeProfiles._brightnessC_46 = 255;
                    modeProfiles._colorA_R = 0;
                    modeProfiles._colorA_G = 0;
                    modeProfiles._colorA_B = 255;
                    modeProfiles._colorB_R = 0;
                    modeProfiles._colorB_G = 255;
                    modeProfiles._colorB_B = 0;
                    modeProfiles._colorC_R = 255;
                    modeProfiles._colorC_G = 0;
                    modeProfiles._colorC_B = 0;
                    ledProfile.Items[i] = modeProfiles;
                }
                Settings.Default.LED_mode_index = ledProfile;
                Settings.Default.Save();
                
            }
            // Runs even when no profile exists, because the LedMode setter creates any missing
            // entry.
            LedMode = (int)LedType.Rainbow;
        }

        /// <summary>
        /// Shows the page only when the LED function becomes active; other functions leave it as it
        /// is.
        /// </summary>
        public void OnActivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.LED)
            {
                IsLedVisible = true;
            }
        }

        public void OnDeactivated(object sender, ProductFunction pf)
        {
            if (pf == ProductFunction.LED)
            {
                IsLedVisible = false;
            }
        }

        /// <summary>
        /// The remaining navigator callbacks take no action for the LED page.
        /// </summary>
        public void OnApply(object sender, ProductFunction pf)
        {
        }

        public void OnDefault(object sender, ProductFunction pf)
        {
        }

        public void OnLoad(object sender, ProductFunction pf)
        {
        }

        public void OnSave(object sender, ProductFunction pf)
        {
        }

        public void OnProfile(object sender, int index)
        {
        }

        public void OnProfileSave(object sender, int index)
        {
        }

        public void OnProfileDelete(object sender, int index)
        {
        }

        public void OnSwitch(object sender, SwitchFunction sf)
        {
        }

        public void OnPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
        }
    }
}
