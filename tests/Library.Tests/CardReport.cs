using Library.Model;
using Library.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Library.Tests
{
    /// <summary>
    /// Reads back what the card keeps for a report bank, through the project's own AudioLibModel.
    /// </summary>
    static class CardReport
    {
        public static byte[] Read(byte bank, AudioLibModel usb = null)
        {
            byte[] request = new byte[64];
            request[0] = 0xEA;
            request[1] = 0x01;
            request[2] = bank;
            request[6] = 0x01;
            return (usb ?? new AudioLibModel()).CmdGetUSB(request);
        }

        /// <summary>
        /// Puts every user setting back to its default, so no test sees what an earlier run saved.
        /// </summary>
        public static void ResetSettings()
        {
            Settings.Default.Reset();
        }
    }
}
