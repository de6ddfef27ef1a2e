/*
 * Runs the main window of a tray-resident audio-card app and keeps it to a single running copy.
 * The constructor builds the UI, then initialNotifyIcon takes a named mutex. If another process
 * already holds it, the window titled "NU Audio" is brought forward and this copy shuts down.
 * Otherwise the tray icon and its menu are built, and a background thread serves a per-user named
 * pipe whose connections become window actions marshalled onto the UI thread. The close button
 * only hides the window; the tray menu's Exit is what calls Close.
 */
using System;
using MessageBox = System.Windows.MessageBox;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Threading;
using MyNetLibrary.View.CustomControl;
using NUA.View.UserControls;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MenuItem = System.Windows.Forms.MenuItem;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using SystemIcons = System.Drawing.SystemIcons;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Library.Model;
using Library.ViewModel;

namespace NUA.View
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Commands a pipe peer could ask for, stored as bytes; InterpretePipeCommand maps an
        /// integer onto these values.
        /// </summary>
        public enum EPipeCommands : byte
        {
            None = 0,
            Show = 1,
            Hide = 2,
            Close = 3
        }

        /// <summary>
        /// Looks a top-level window up by its title (the class argument may be null) and returns
        /// IntPtr.Zero when none matches.
        /// </summary>
        [DllImport("user32", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string cls, string win);
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetForegroundWindow")]
        private static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1Exit;
        private System.Windows.Forms.MenuItem menuItem2Separator;
        private System.Windows.Forms.MenuItem menuItem3Show;
        /// <summary>
        /// Static so the mutex object stays referenced, and therefore owned, for the life of the
        /// process.
        /// </summary>
        private static Mutex _mutex = null;
        /// <summary>
        /// Created with the window, but only configured and shown once initialNotifyIcon gets past
        /// the single-instance check.
        /// </summary>
        private NotifyIcon _notifyIcon = new NotifyIcon();
        private string _currentUserName = System.Environment.UserName;
        /// <summary>
        /// Runs workerRun's endless accept loop; it is a background thread, so it does not keep the
        /// process alive after shutdown.
        /// </summary>
        private Thread workerThread;
        public System.Drawing.Size ClientSize { get; private set; }
        public string Text { get; private set; }

        /// <summary>
        /// initialNotifyIcon runs right after InitializeComponent because it may close this window
        /// at once when another copy is already running; the constructor then stops there.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            if (!initialNotifyIcon())
            {
                return;
            }
            // ShowDialog is modal, so the constructor does not finish until the flash dialog is
            // closed.
            if (FWNewVersionLab.Visibility == System.Windows.Visibility.Visible)
            {
                FlashDialog flash = new FlashDialog();
                flash.ShowDialog();
            }
            
        }

        /// <summary>
        /// Assumes DataContext is a MainWindowVM, set in XAML; any other type makes the cast throw
        /// on load.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((MainWindowVM)DataContext).LoadedCommand.Execute(null);
        }

        /// <summary>
        /// Lets the window be dragged by pressing anywhere on its layout root.
        /// </summary>
        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Unlike btnClose, this keeps a taskbar button and only minimizes, with the tray icon also
        /// visible.
        /// </summary>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            _notifyIcon.Visible = true;
            this.ShowInTaskbar = true;
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Hides rather than closes, so the process, tray icon and pipe thread keep running; the
        /// window comes back from the tray.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ShowInTaskbar = false;
            WindowNU.Visibility = Visibility.Hidden;
            this.Hide();
        }

        private void EQProfileName_LostFocus(object sender, RoutedEventArgs e)
        {
            EQProfileName.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns false when another instance owns the mutex; in that case this window has been
        /// closed and shutdown requested, and the caller must stop initializing.
        /// </summary>
        private bool initialNotifyIcon()
        {
            var createdNew = true;
            // Passing true asks for initial ownership; createdNew comes back false when a mutex of
            // this name already exists, which is taken to mean a copy is running.
            _mutex = new Mutex(true, "JALNOVEX NU audio card", out createdNew);
            if (!createdNew)
            {
                IntPtr p = FindWindow(null, "NU Audio");
                if (p != IntPtr.Zero)
                {
                    ShowWindow(p, 5);
                    SetForegroundWindow(p);
                }
                // Both are needed: Close disposes this window, and Shutdown ends the application
                // even if other windows exist.
                Close();
                Application.Current.Shutdown();
                return false;
            }
            contextMenu1 = new ContextMenu();
            menuItem1Exit = new MenuItem();
            menuItem2Separator = new MenuItem();
            menuItem3Show = new MenuItem();
            
            contextMenu1.MenuItems.AddRange(
                        new MenuItem[] { menuItem1Exit });

            contextMenu1.MenuItems.AddRange(
                        new MenuItem[] { menuItem2Separator });

            contextMenu1.MenuItems.AddRange(
                        new MenuItem[] { menuItem3Show });

            // Setting Index moves each item to the front in turn: after Exit, separator, Show are
            // added, setting the separator to 0 gives separator, Exit, Show, then setting Show to
            // 0 gives the final order Show, separator, Exit.
            menuItem1Exit.Index = 0;
            menuItem1Exit.Text = "Exit";
            menuItem1Exit.Click += menuItem1_Click;

            menuItem2Separator.Index = 0;
            // A menu item whose text is a single hyphen is drawn as a separator line.
            menuItem2Separator.Text = "-";

            menuItem3Show.Index = 0;
            menuItem3Show.Text = "Show";
            menuItem3Show.Click += notifyIcon_Click;

            ClientSize = new System.Drawing.Size(292, 266);
            Text = "Notify Icon Example";

            this._notifyIcon.ContextMenu = this.contextMenu1;
            // The tray icon reuses the icon associated with the entry assembly's file, by its full
            // path.
            this._notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location);
            this._notifyIcon.Text = "JALNOVEX NU Audio Card";
            this._notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_Click);
            _notifyIcon.Visible = true;

            // The window starts without a taskbar button; notifyIcon_Click and the pipe Show
            // command turn it back on.
            ShowInTaskbar = false;

            // When the setting asks for a minimized start, the window is hidden and left reachable
            // only through the tray icon.
            if (NUASetting.IsStartMinimized)
            {
                Hide();
                WindowState = WindowState.Minimized;
            }

            // The pipe server starts only on the path that won the mutex, so just one process
            // listens.
            this.ReadyPipeNameThread();
            return true;
        }

        private void ReadyPipeNameThread()
        {

            workerThread = new Thread(workerRun);
            workerThread.IsBackground = true;
            workerThread.Start();
        }

        /// <summary>
        /// Formats the number as text and parses it by value: 2 gives Hide, 300 or -1 fail to parse
        /// for a byte-based enum and give None, while 7 parses to an undefined value that matches
        /// no case in ActOnPipeCommand.
        /// </summary>
        private EPipeCommands InterpretePipeCommand(int v)
        {
            EPipeCommands c;
            if (Enum.TryParse<EPipeCommands>(string.Format("{0}", v), out c))
            {
                return c;
            }
            return EPipeCommands.None;
        }

        private void ActOnPipeCommand(EPipeCommands c)
        {
            // Invoke blocks the calling pipe thread until the UI thread has run the delegate, so
            // commands are applied in the order they are sent.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate
            {
                switch (c)
                {
                    case EPipeCommands.Show:
                        {
                            this.Visibility = Visibility.Visible;
                            _notifyIcon.Visible = false;
                            ShowInTaskbar = true;
                            Show();
                            
                        }
                        break;
                    case EPipeCommands.Hide:
                        {

                        }
                        break;
                    case EPipeCommands.Close:
                        {
                            Close();
                            Close();

                        }
                        break;
                }
            }));
            GC.Collect();
        }

        private void workerRun()
        {
            // Prefixing the user name gives each Windows user their own pipe name.
            String pn = _currentUserName + "JALNOVEX_NU_audio_Card";

            NamedPipeServerStream pipeStream;

            pipeStream = new NamedPipeServerStream(pn, PipeDirection.InOut);


            while (true)
            {
                // Blocks the worker thread until a client connects to the pipe.
                pipeStream.WaitForConnection();
                Console.WriteLine("workerRun");

                try
                {
                    // No bytes are read from the client; any connection alone triggers the Show
                    // and then the Close command.
                    if (pipeStream.IsConnected)
                    {
                        this.ActOnPipeCommand(EPipeCommands.Show);
                        this.ActOnPipeCommand(EPipeCommands.Close);
                        pipeStream.Disconnect();
                    }
                }
                catch (IOException e)
                {
                    // Pipe I/O errors are written to the console and the loop goes back to waiting
                    // for a client.
                    Console.WriteLine("ERROR: {0}", e.Message);
                }
                GC.Collect();
            }
        }

        /// <summary>
        /// Hiding the tray icon before Close keeps it from lingering in the notification area after
        /// the process ends.
        /// </summary>
        private void menuItem1_Click(Object Sender, EventArgs e)
        {
            _notifyIcon.Visible = false;
            Close();
        }
        /// <summary>
        /// Shared by the tray double-click and the Show menu item: it restores the window, shows it
        /// only if hidden, then brings it to the front.
        /// </summary>
        private void notifyIcon_Click(object sender, EventArgs e)
        {
            ShowInTaskbar = true;
            WindowState = WindowState.Normal;

            if (Visibility == Visibility.Hidden)
            {
                Show();
            }
            Activate();
        }

        /// <summary>
        /// Reveals the inline name box pre-filled with "New Name" and fully selected, so typing
        /// replaces it; Enter applies it and Escape or losing focus hides the box.
        /// </summary>
        private void MyBtnAddProfile_Click(object sender, RoutedEventArgs e)
        {
            EQProfileName.Visibility=Visibility.Visible;
            EQProfileName.Focus();
            EQProfileName.Text = "New Name";
            EQProfileName.SelectAll();
        }

        /// <summary>
        /// Keeps the EQ page's copy of the oversample-rate message in step whenever the original's
        /// visibility changes; Main_Base_Loaded sets the starting value.
        /// </summary>
        private void MicOverSampleRateMessage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MicOverSampleRateMessageEQ.Visibility = MicOverSampleRateMessage.Visibility;
        }

        private void Main_Base_Loaded(object sender, RoutedEventArgs e)
        {
            MicOverSampleRateMessageEQ.Visibility = MicOverSampleRateMessage.Visibility;
        }

        private void Group1_LostFocus(object sender, RoutedEventArgs e)
        {
            Group1.IsHitTestVisible = false;
        }

        /// <summary>
        /// Enter ends renaming by making the name box ignore the mouse again and moving focus to
        /// btnDefault, which also raises this box's LostFocus.
        /// </summary>
        private void Group1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Group1.IsHitTestVisible = false;
                btnDefault.Focus();
            }
        }

        /// <summary>
        /// Right-clicking a group's toggle button makes its name box clickable and selects its text
        /// for editing; each of the six groups repeats this pairing.
        /// </summary>
        private void G1_TG_btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Group1.IsHitTestVisible = true;
            Group1.Focus();
            Group1.SelectAll();
        }

        private void G2_TG_btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Group2.IsHitTestVisible = true;
            Group2.Focus();
            Group2.SelectAll();
        }

        private void G3_TG_btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Group3.IsHitTestVisible = true;
            Group3.Focus();
            Group3.SelectAll();
        }

        private void G4_TG_btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Group4.IsHitTestVisible = true;
            Group4.Focus();
            Group4.SelectAll();
        }

        private void G5_TG_btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Group5.IsHitTestVisible = true;
            Group5.Focus();
            Group5.SelectAll();
        }

        private void G6_TG_btn_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Group6.IsHitTestVisible = true;
            Group6.Focus();
            Group6.SelectAll();
        }

        private void Group2_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                Group2.IsHitTestVisible = false;
                btnDefault.Focus();
            }
        }

        private void Group2_LostFocus(object sender, RoutedEventArgs e)
        {
            Group2.IsHitTestVisible = false;
        }

        private void Group3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Group3.IsHitTestVisible = false;
                btnDefault.Focus();
            }
        }

        private void Group3_LostFocus(object sender, RoutedEventArgs e)
        {
            Group3.IsHitTestVisible = false;
        }

        private void Group4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Group4.IsHitTestVisible = false;
                btnDefault.Focus();
            }
        }

        private void Group4_LostFocus(object sender, RoutedEventArgs e)
        {
            Group4.IsHitTestVisible = false;
        }

        private void Group5_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Group5.IsHitTestVisible = false;
                btnDefault.Focus();
            }
        }

        private void Group5_LostFocus(object sender, RoutedEventArgs e)
        {
            Group5.IsHitTestVisible = false;
        }

        private void Group6_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Group6.IsHitTestVisible = false;
                btnDefault.Focus();
            }
        }

        private void Group6_LostFocus(object sender, RoutedEventArgs e)
        {
            Group6.IsHitTestVisible = false;
        }

        private void EQProfileName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                EQProfileName.Visibility = Visibility.Hidden;
                // Enter clicks btnApply through its automation peer, raising the button's Click
                // handlers as a real press would.
                ButtonAutomationPeer peer = new ButtonAutomationPeer(btnApply);
                IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                invokeProv.Invoke();
            }
            if (e.Key == Key.Escape)
            {
                EQProfileName.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Pushes every keystroke to the bound source at once, so Escape only hides the box; text
        /// already typed stays in the bound value.
        /// </summary>
        private void EQProfileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            (sender as System.Windows.Controls.TextBox).GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Swallows a click on the half of the switch that matches its current state, so only
        /// clicking the opposite half toggles it.
        /// </summary>
        private void MyToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            var tb = sender as System.Windows.Controls.Primitives.ToggleButton;

            if (tb != null)
            {

                if (tb.IsChecked.HasValue)
                {

                    Point p = e.GetPosition(tb); // Relative to the ToggleButton

                    var value = tb.IsChecked.Value;

                    // With Width 60 the boundary is 30. A checked button clicked at X 40 is
                    // handled and stays checked, while X 10 passes through and unchecks it. If
                    // Width is unset (NaN), both comparisons are false and every click passes
                    // through.
                    double tbToggleBoundary = tb.Width / 2.0;

                    if ((value && p.X >= tbToggleBoundary) ||
                        (!value && p.X < tbToggleBoundary)
                       )
                    {

                        e.Handled = true; // Sink this event; do not treat at original source.

                    }

                }

            }
        }

        /// <summary>
        /// 打開 Nahimic-对话混响彈出窗口
        /// </summary>
        private void MyBtnReverb_Click(object sender, RoutedEventArgs e)
        {
            // Only opens the popup; none of these four handlers ever sets IsOpen back to false.
            NahimicReverbPopup.IsOpen = true;
        }

        /// <summary>
        /// 打開 Nahimic-对话压缩彈出窗口
        /// </summary>
        private void MyBtnCompressor_Click(object sender, RoutedEventArgs e)
        {
            NahimicCompressorPopup.IsOpen = true;
        }

        /// <summary>
        /// 打開 Nahimic-对话音量大小彈出窗口
        /// </summary>
        private void MyBtnVolume_Click(object sender, RoutedEventArgs e)
        {
            NahimicVolumePopup.IsOpen = true;
        }

        /// <summary>
        /// 打開 Nahimic-对话噪音控制彈出窗口
        /// </summary>
        private void MyBtnNoise_Click(object sender, RoutedEventArgs e)
        {
            NahimicNoisePopup.IsOpen = true;
        }
    }
}
