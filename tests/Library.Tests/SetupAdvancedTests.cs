/*
 * Tests how SetupAdvancedVM moves PCM filter choices and ASIO buffer settings to their targets.
 * PCM values must reach both the card report and Settings.Default, and saved values must be sent
 * again when the view model is built. The buffer size and safe-mode flag must reach the driver as
 * read back through AudioLibModel. The latency texts shown must follow them. Each test starts with
 * CardReport.ResetSettings.
 */
using Library.Properties;
using Library.ViewModel;
using Library.Model;
using Xunit;

namespace Library.Tests
{
    public class SetupAdvancedTests
    {
        /// <summary>
        /// Every CardReport.Read call in this class is given this value.
        /// </summary>
        private const byte PortBank = 0x11;

        [Fact]
        public void PcmFiltersAreSentAndSavedAndDefSettingGivesTwoAndZero()
        {
            CardReport.ResetSettings();
            var advanced = new SetupAdvancedVM();

            // Each filter value is asserted with its high bit set: speaker 4 gives 0x84 at index
            // 28, and line-in 3 gives 0x83 at index 33.
            advanced.PCMModeSpeaker = 4;
            advanced.PCMModeLinein = 3;
            byte[] report = CardReport.Read(PortBank);
            Assert.Equal(0x84, report[28]);
            Assert.Equal(0x83, report[33]);
            Assert.Equal(4, Settings.Default.pcmOut);
            Assert.Equal(3, Settings.Default.pcmIn);

            // DefSetting is asserted to put back speaker 2 (0x82) and line-in 0 (0x80), both in
            // the report and in Settings.
            advanced.DefSetting();
            report = CardReport.Read(PortBank);
            Assert.Equal(0x82, report[28]);
            Assert.Equal(0x80, report[33]);
            Assert.Equal(2, Settings.Default.pcmOut);
            Assert.Equal(0, Settings.Default.pcmIn);
        }

        [Fact]
        public void SavedPcmFiltersReachTheCardAtStart()
        {
            CardReport.ResetSettings();
            // Settings are written before the view model exists. A report of 0x85 and 0x81
            // therefore shows that the constructor sent the saved values.
            Settings.Default.pcmOut = 5;
            Settings.Default.pcmIn = 1;

            var advanced = new SetupAdvancedVM();

            byte[] report = CardReport.Read(PortBank);
            Assert.Equal(0x85, report[28]);
            Assert.Equal(0x81, report[33]);
            Assert.Equal(5, advanced.PCMModeSpeaker);
        }

        [Fact]
        public void ChosenBufferSizeSetsTheDriverAndTheReadOutFollowsIt()
        {
            CardReport.ResetSettings();
            var advanced = new SetupAdvancedVM();
            // Safe mode is switched on only when it is off, so the first half always runs in safe
            // mode.
            if (!advanced.SetupVMASIOsafemode)
            {
                advanced.SetupVMASIOsafemode = true;
            }

            // The index is found by its text, so the test does not depend on the order of the
            // list.
            advanced.SelectASIOItem = advanced.ASIOBufferSizeList.IndexOf("256 samples");
            advanced.GetTUSBAudio_ASIO_Buffer();

            // A separate AudioLibModel reads the settings back, so the asserts check what reached
            // the driver and not only the view model's state.
            var driver = new AudioLibModel();
            driver.GetASIO();
            Assert.Equal(256u, driver.usbLibinfoASIO.preferredBufferSize);
            // With safe mode on, options reads 0x10000. After safe mode is turned off below, it
            // reads 0.
            Assert.Equal(0x10000u, driver.usbLibinfoASIO.options);
            Assert.Equal("48000 Hz", advanced.SetupVMASIOCurrentSampleRate);
            // Input 256 + 48 samples is 6333 us at 48 kHz; safe-mode output is 256 + 48 + 256.
            Assert.Equal("304 samples  ( 6.33 ms )", advanced.SetupVmASIOinputLatency);
            // 560 samples at 48000 Hz is 11.666 ms, shown rounded as 11.67.
            Assert.Equal("560 samples  ( 11.67 ms )", advanced.SetupVmASIOoutputLatenvy);
            Assert.Equal("256 samples", advanced.ASIOBufferSizeList[advanced.SelectASIOItem]);
            Assert.True(advanced.SetupVMASIOsafemode);
            Assert.Equal("ASIO not active", advanced.SetupVM_ASIOactive);

            advanced.SetupVMASIOsafemode = false;
            advanced.GetTUSBAudio_ASIO_Buffer();

            driver.GetASIO();
            Assert.Equal(256u, driver.usbLibinfoASIO.preferredBufferSize);
            Assert.Equal(0u, driver.usbLibinfoASIO.options);
            Assert.False(advanced.SetupVMASIOsafemode);
            // With safe mode off, the output latency drops to the same 304 samples as the input.
            Assert.Equal("304 samples  ( 6.33 ms )", advanced.SetupVmASIOoutputLatenvy);
        }
    }
}
