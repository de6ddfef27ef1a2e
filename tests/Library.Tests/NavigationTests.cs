/*
 * Tests the page switching behind the main window and the setup screen, plus the setup page's
 * handling of power events. Each test calls CardReport.ResetSettings, then builds a manager and
 * registers a view model with it. The test then checks that changing the manager's ProductFunction
 * or check flags shows or hides the registered page.
 */
using Library.Enumeration;
using Library.ViewModel;
using Microsoft.Win32;
using Xunit;

namespace Library.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void MainPagesShowAndHideTheLedPageAndSetupTwiceGoesBack()
        {
            CardReport.ResetSettings();
            // The manager is built with a null argument and works with only the registered LED
            // view model.
            var manager = new MainWindowManager(null);
            var led = new LedVM();
            manager.Register(led);
            // Starting on SOUND makes the first check show a real move to the LED page.
            manager.ProductFunction = ProductFunction.SOUND;

            manager.IsLedChecked = true;
            Assert.True(led.IsLedVisible);
            Assert.True(manager.IsLedChecked);
            Assert.False(manager.IsSoundChecked);

            manager.IsSoundChecked = true;
            Assert.False(led.IsLedVisible);

            manager.IsLedChecked = true;
            // The first SETUP hides the LED page. The second SETUP is asserted to return to LED,
            // the page that was active before setup, and to show it again.
            manager.ProductFunction = ProductFunction.SETUP;
            Assert.False(led.IsLedVisible);
            manager.ProductFunction = ProductFunction.SETUP;
            Assert.Equal(ProductFunction.LED, manager.ProductFunction);
            Assert.True(led.IsLedVisible);
        }

        [Fact]
        public void SetupPagingSwapsBasicAndAdvancedBothWays()
        {
            CardReport.ResetSettings();
            var manager = new SetupManager();
            var advanced = new SetupAdvancedVM();
            manager.Register(advanced);
            manager.ProductFunction = ProductFunction.SETUP_BASIC;

            // From SETUP_BASIC, NextPage shows the advanced page and a second NextPage hides it.
            // PrevPage then walks the same steps back to SETUP_BASIC.
            manager.NextPage();
            Assert.Equal(ProductFunction.SETUP_ADVENCED, manager.ProductFunction);
            Assert.True(advanced.IsSetupAdvancedVisible);
            manager.NextPage();
            Assert.False(advanced.IsSetupAdvancedVisible);
            manager.PrevPage();
            Assert.True(advanced.IsSetupAdvancedVisible);
            manager.PrevPage();
            Assert.Equal(ProductFunction.SETUP_BASIC, manager.ProductFunction);
        }

        [Fact]
        public void SetupPageLetsSleepAndWakePass()
        {
            CardReport.ResetSettings();
            var advanced = new SetupAdvancedVM();

            // The test has no asserts, so it passes when a Suspend followed by a Resume, each with
            // a null sender, throws nothing.
            advanced.OnPowerModeChanged(null, new PowerModeChangedEventArgs(PowerModes.Suspend));
            advanced.OnPowerModeChanged(null, new PowerModeChangedEventArgs(PowerModes.Resume));
        }
    }
}
