/*
 * Drives LedVM, the LED page, and checks both the 0x20 report bank the card keeps and what the
 * page saves in the user settings. Each test builds its page through NewLedPage, so saved per-mode
 * values from earlier tests do not leak in. Report byte 4 carries the mode code, byte 34
 * brightness A, and the time values are sent inverted, as the worked numbers below show.
 */
using System.Drawing;
using Library.Model;
using Library.Properties;
using Library.ViewModel;
using Xunit;

namespace Library.Tests
{
    public class LedTests
    {
        private const byte LedBank = 0x20;

        private static LedVM NewLedPage()
        {
            // Reset comes before the page is built, so the page starts from default per-mode
            // values and LED_select rather than from values saved by another test.
            CardReport.ResetSettings();
            return new LedVM();
        }

        [Fact]
        public void ChosenModeBrightnessColourAndTimeReachTheCard()
        {
            var led = NewLedPage();

            // Mode numbers and the byte-4 code need not match: mode 9 gives 0x0b and mode 5 gives
            // 0x06, while modes 2 and 4 give 0x02 and 0x04.
            led.LedMode = 9;
            Assert.Equal(0x0b, new AudioLedModel().GetLedModeDefault()[4]);
            led.LedMode = 5;
            led.BrightnessA = 100;
            led.CmdColorBViewModel = Color.FromArgb(1, 2, 3);
            led.FadeInTime = 500;

            byte[] report = CardReport.Read(LedBank);
            Assert.Equal(new byte[] { 0xEA, 0x01, 0x20 }, new[] { report[0], report[1], report[2] });
            Assert.Equal(0x06, report[4]);
            Assert.Equal(100, report[34]);
            Assert.Equal(new byte[] { 1, 2, 3 }, new[] { report[42], report[43], report[44] });
            // 3000 - 500 + 100 = 2600 = 0x0A28, high byte first.
            Assert.Equal(0x0A, report[9]);
            Assert.Equal(0x28, report[10]);
        }

        [Fact]
        public void GoingBackToAModeRestoresItsSavedValues()
        {
            var led = NewLedPage();
            led.LedMode = 2;
            led.BrightnessA = 77;
            led.SpeedOnTime = 1000;
            led.CmdColorAViewModel = Color.FromArgb(9, 8, 7);

            led.LedMode = 3;
            // Mode 3 has nothing saved yet, so it starts from brightness 255 instead of carrying
            // over the 77 set in mode 2.
            Assert.Equal(255, led.BrightnessA);
            led.LedMode = 2;

            // Going back to mode 2 restores its saved brightness, on time and colour A, and sends
            // them again: colour A lands in bytes 36 to 38, while colour B, in the first test,
            // lands in 42 to 44.
            Assert.Equal(77, led.BrightnessA);
            Assert.Equal(1000UL, led.SpeedOnTime);
            Assert.Equal("#FF090807", led.BtnColorA);
            byte[] report = CardReport.Read(LedBank);
            Assert.Equal(0x02, report[4]);
            Assert.Equal(77, report[34]);
            Assert.Equal(new byte[] { 9, 8, 7 }, new[] { report[36], report[37], report[38] });
            // LED_select keeps the last chosen mode; its default is 4.
            Assert.Equal(2, Settings.Default.LED_select);
        }

        [Fact]
        public void NewModeStartsFromDefaultsAndOnlyMistHasABlackColourB()
        {
            var led = NewLedPage();
            // Set in the starting mode, this must not reach mode 6, which the asserts below show
            // starts at 255.
            led.BrightnessA = 10;

            led.LedMode = 6;
            Assert.Equal(Color.FromArgb(0, 0, 0), led.CmdColorBViewModel);
            Assert.Equal(255, led.BrightnessA);
            // Mode 6's fade-in time starts at the page's TimerMix value.
            Assert.Equal(led.TimerMix, led.FadeInTime);
            led.LedMode = 7;
            Assert.Equal(Color.FromArgb(0, 255, 0), led.CmdColorBViewModel);
        }

        [Fact]
        public void LinkedModesMirrorTheirSecondValue()
        {
            var led = NewLedPage();

            led.LedMode = 3;
            // In mode 3, speed B and brightness B follow whatever is set for A.
            led.SpeedATime = 400;
            led.BrightnessA = 30;
            Assert.Equal(400UL, led.SpeedBTime);
            Assert.Equal(30, led.BrightnessB);

            led.LedMode = 6;
            // In mode 6, one speed value drives speed B and both fade times.
            led.SpeedATime = 700;
            Assert.Equal(700UL, led.SpeedBTime);
            Assert.Equal(700UL, led.FadeInTime);
            Assert.Equal(700UL, led.FadeOutTime);

            led.LedMode = 2;
            // In mode 2, the off time follows the on time.
            led.SpeedOnTime = 900;
            Assert.Equal(900UL, led.SpeedOffTime);
            // The off time is sent inverted too: 3000 - 900 + 100 = 2200 = 0x0898.
            byte[] report = CardReport.Read(LedBank);
            Assert.Equal(0x08, report[24]);
            Assert.Equal(0x98, report[25]);
        }

        [Fact]
        public void DefSettingResetsSavedModesAndSelectsRainbow()
        {
            var led = NewLedPage();
            led.BrightnessA = 10;
            led.LedMode = 2;
            led.BrightnessC = 20;

            // DefSetting sets every saved mode back to brightness 255 and a fade-in of 100,
            // selects mode 4 and sends it to the card.
            led.DefSetting();

            Assert.Equal(4, led.LedMode);
            Assert.Equal(255, led.BrightnessA);
            Assert.All(Settings.Default.LED_mode_index.Items, saved =>
            {
                Assert.Equal(255, saved._brightnessA_34);
                Assert.Equal(255, saved._brightnessC_46);
                Assert.Equal(100UL, saved._fadeInTime);
            });
            byte[] report = CardReport.Read(LedBank);
            Assert.Equal(0x04, report[4]);
            Assert.Equal(255, report[34]);
        }
    }
}
