/*
 * Builds the main window's view models and wires the toolbar actions. The constructor creates the
 * Sound, LED and Setup pages, registers each with the manager and starts on Sound. Default resets
 * whichever page is visible, and saving a profile works only for the Sound EQ sub-page. Once the
 * window loads, a message hook is attached to its native handle.
 */
using Library.Enumeration;
using Library.Interface;
using MyNetLibrary.ViewModel;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Library.ViewModel
{
    public class MainWindowVM : ViewModelBase
    {
        public string ProductVersion
        {
            get
            {
                // Shows the entry assembly's four-part version number with a leading "v".
                return "v" + Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }
        public MainWindowManager MainWindowManager { get; private set; }
        public SoundVM SoundVM { get; private set; }
        public LedVM LedVM { get; private set; }
        public SetupVM SetupVM { get; private set; }

        public MainWindowVM()
        {
            MainWindowManager = new MainWindowManager(this);

            SoundVM = new SoundVM();
            MainWindowManager.Register(SoundVM);

            LedVM = new LedVM();
            MainWindowManager.Register(LedVM);

            SetupVM = new SetupVM();
            MainWindowManager.Register(SetupVM);

            // The start page is set only after all three pages have been registered.
            MainWindowManager.ProductFunction = ProductFunction.SOUND;

            CmdSetup = new RelayCommand(OnSetup);
            CmdDefault = new RelayCommand(OnDefault);
            CmdSaveProFile = new RelayCommand(OnSaveProFile);
            CmdJalnovexLogo = new RelayCommand(JalnovexLogo);
            LoadedCommand = new RelayCommand(WindowLoaded);
        }

        public ICommand CmdJalnovexLogo { get; private set; }
        private void JalnovexLogo(object obj)
        {
            // Hands the address to the shell, which opens it in the default handler.
            Process.Start("https://www.vendor.example/");
        }

        public ICommand CmdSetup { get; private set; }
        private void OnSetup(object obj)
        {
            MainWindowManager.ProductFunction = ProductFunction.SETUP;
        }

        public ICommand CmdSaveProFile { get; private set; }
        private void OnSaveProFile(object obj)
        {
            // Saving acts only when Sound is the main function and its own manager is on the EQ
            // sub-page; every other state does nothing.
            if (MainWindowManager.ProductFunction == ProductFunction.SOUND)
            {
                if(SoundVM.SoundManager.ProductFunction == ProductFunction.SOUND_EQ)
                {
                    SoundVM.SoundEQVM.SaveNewAppProfile();
                }
            }
        }

        public ICommand CmdDefault { get; private set; }
        private void OnDefault(object obj)
        {
            // Visibility is checked in order Sound, then LED; when neither page is visible, Setup
            // is reset.
            if (SoundVM.IsSoundVisible)
            {
                SoundVM.DefSetting();
            }
            else if (LedVM.IsLedVisible)
            {
                LedVM.DefSetting();
            }
            else
            {
                SetupVM.DefSetting();
            }
        }

        public ICommand LoadedCommand { get; set; }
        private void WindowLoaded(object obj)
        {
            var helper = new WindowInteropHelper(Application.Current.MainWindow);
            // The native handle exists only once the window is loaded, so the hook is attached
            // here rather than in the constructor.
            HwndSource.FromHwnd(helper.Handle).AddHook(WndProc);
        }

        [DllImport("User32", CharSet = CharSet.Unicode)]
        public extern static int RegisterWindowMessage(string message);

        /// <summary>
        /// Registered once when the type is first used; Windows returns the same message number to
        /// every process that registers this string.
        /// </summary>
        public static readonly int WM_LEDSYNC = RegisterWindowMessage("DeviceSyncMessage");
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Returning zero without setting handled lets WPF process every message normally.
            return IntPtr.Zero;
        }
    }
}
