/*
 * Checks that setting AudioEQModel's bands writes a flag byte and a value byte into the card's
 * 0x30 report bank, and that those values can be read back from the card.
 */
using Library.Model;
using Xunit;

namespace Library.Tests
{
    public class EqReportTests
    {
        [Fact]
        public void BandReachesItsFlagAndValueBytes()
        {
            var eq = new AudioEQModel();

            // 256 - 3 gives 253, which is 0xFD, the byte the test then expects at report[20] after
            // flag byte 19.
            eq.Eq1KHzset = 256 - 3;
            eq.Eq16KHzset = 12;

            byte[] report = CardReport.Read(0x30);
            Assert.Equal(new byte[] { 0xEA, 0x01, 0x30 }, new[] { report[0], report[1], report[2] });
            Assert.Equal(0x01, report[8]);
            Assert.Equal(0x01, report[19]);
            Assert.Equal(0xFD, report[20]);
            Assert.Equal(0x01, report[27]);
            Assert.Equal(12, report[28]);
        }

        [Fact]
        public void GetEQCommandReadsTheBandsTheCardKeeps()
        {
            // One instance writes and a fresh instance reads, so 7 can only come from the bank the
            // card keeps.
            new AudioEQModel().Eq2KHzset = 7;

            var eq = new AudioEQModel();
            eq.GetEQCommand();

            Assert.Equal(7, eq.Eq2KHzset);
        }

        [Fact]
        public void AnEarlierReplyStaysAsItWasWhenTheCardIsReadAgain()
        {
            new AudioEQModel().Eq16KHzset = 12;
            var usb = new AudioLibModel();

            // Both reads share one AudioLibModel; the asserts check that the second read leaves
            // the first returned array unchanged.
            byte[] eqReport = CardReport.Read(0x30, usb);
            CardReport.Read(0x20, usb);

            Assert.Equal(0x30, eqReport[2]);
            Assert.Equal(12, eqReport[28]);
        }
    }
}
