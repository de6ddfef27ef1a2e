using System;
using Thesycon.Model;

namespace Library.Model
{
    /// <summary>
    /// The driver's ASIO state, read through AudioLibModel. One instance is shared by the core
    /// model's ASIO poll and the setup pages.
    /// </summary>
    public class AudioASIOModel
    {
        private static readonly Lazy<AudioASIOModel> _lazyInstance = new Lazy<AudioASIOModel>(() => new AudioASIOModel());

        /// <summary>
        /// The options bit that turns on the driver's safe mode.
        /// </summary>
        private const uint TUSBAUDIO_ASIO_OPT_SAFE_MODE = 0x10000;

        AudioLibModel usbLib = new AudioLibModel();

        public static AudioASIOModel Instance { get { return _lazyInstance.Value; } }

        public uint CurrentSampleRate { get; private set; }
        public uint InputLatency { get; private set; }
        public uint OutputLatency { get; private set; }
        public uint PreferredSize { get; private set; }
        /// <summary>
        /// The safe-mode bit of the options: 0x10000 when safe mode is on, else 0.
        /// </summary>
        public uint OptionsSafeMode { get; private set; }
        public uint Flags { get; private set; }
        public uint ActiveAsioClients { get; private set; }
        public uint[] ASIOBufferSizeList { get; private set; } = new uint[0];
        public int SupportSizeCount { get { return ASIOBufferSizeList.Length; } }

        public void getASIOBuffer()
        {
            usbLib.GetASIO();
            TUsbAudioASIOInstanceInfo info = usbLib.usbLibinfoASIO;

            CurrentSampleRate = info.currentSampleRate;
            InputLatency = info.inputLatency;
            OutputLatency = info.outputLatency;
            PreferredSize = info.preferredBufferSize;
            OptionsSafeMode = info.options & TUSBAUDIO_ASIO_OPT_SAFE_MODE;
            Flags = info.flags;
            ActiveAsioClients = info.activeAsioClients;
            ASIOBufferSizeList = info.supportedBufferSizes;
        }

        public void setASIOBuffer(uint size, uint options)
        {
            usbLib.SetASIO(CurrentSampleRate, size, options);
        }
    }
}
