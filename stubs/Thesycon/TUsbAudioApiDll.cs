// Stand-in for the USB audio driver's API (Thesycon.Model), not the product's code: the driver
// is installed and one NU Audio card is attached. The card keeps the reports it is sent, and the
// driver keeps the card's ASIO state in memory.
using System;
using System.Collections.Generic;

namespace Thesycon.Model
{
    public static class TUsbAudioStatus
    {
        public const uint TUSBAUDIO_OK = 0;
    }

    public enum TUsbAudioControlRequestRecipient
    {
        TUSBAUDIO_RECIPIENT_INTERFACE = 1
    }

    public class TUsbAudioASIOInstanceInfo
    {
        public uint flags;
        public uint activeAsioClients;
        public uint currentSampleRate;
        public uint inputLatency;
        public uint outputLatency;
        public uint preferredBufferSize;
        public uint options;
        public uint[] supportedBufferSizes = new uint[0];
    }

    public class TUsbAudioDeviceProperties
    {
        public uint usbRevisionId;
    }

    public class TUsbAudioDriverInfo
    {
        public uint driverVersionMajor;
        public uint driverVersionMinor;
    }

    /// <summary>
    /// The driver build that serves the card. The other two builds share the same driver and card.
    /// </summary>
    public class TUsbAudioApiDll
    {
        private const string InstalledDriverGuid = "{10E4D453-88A7-4710-84E1-272CD253F517}";
        private const uint Refused = 0xEE000001;
        private const int ReportSize = 64;
        private const uint SafeModeOption = 0x10000;
        private static readonly IntPtr CardHandle = new IntPtr(1);

        private static readonly Dictionary<byte, byte[]> banks = new Dictionary<byte, byte[]>();
        private static byte? bankToRead;

        private static readonly uint[] bufferSizes = { 32, 64, 128, 256, 512, 1024, 2048 };
        private static uint preferredBufferSize = 512;
        private static uint asioOptions = SafeModeOption;
        private const uint RunningSampleRate = 48000;
        private const uint TransferDelay = 48;

        public bool IsInitialized { get; private set; }

        public void LoadByGUID(string guid, bool checkVersion)
        {
            IsInitialized = string.Equals(guid, InstalledDriverGuid, StringComparison.OrdinalIgnoreCase);
        }

        public static uint TUSBAUDIO_EnumerateDevices()
        {
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }

        /// <summary>
        /// Always one in this stub, unlike the driver API, whose count reflects the devices found
        /// by the last enumeration.
        /// </summary>
        public static uint TUSBAUDIO_GetDeviceCount()
        {
            return 1;
        }

        public static uint TUSBAUDIO_OpenDeviceByIndex(uint deviceIndex, ref IntPtr deviceHandle)
        {
            if (deviceIndex != 0)
            {
                return Refused;
            }
            deviceHandle = CardHandle;
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }

        private static bool IsCardReport(IntPtr deviceHandle, uint dataLength, byte[] data)
        {
            return deviceHandle == CardHandle && data != null && dataLength == ReportSize && data.Length >= ReportSize;
        }

        /// <summary>
        /// Byte 2 of the report names the bank; byte 6 is 0 to store the report, 1 to ask for the
        /// bank to be read by the next IN request.
        /// </summary>
        public static uint TUSBAUDIO_ClassVendorRequestOut(IntPtr deviceHandle, TUsbAudioControlRequestRecipient recipient,
            byte requestType, byte request, ushort value, ushort index, uint dataLength, byte[] data,
            out UIntPtr bytesTransferred, uint timeoutMillisecs)
        {
            // The stub ignores the recipient, request type, request, value, index and timeout, and
            // only stores or marks the 64-byte report in memory, where the driver API sends a
            // vendor request to the device.
            bytesTransferred = UIntPtr.Zero;
            if (!IsCardReport(deviceHandle, dataLength, data))
            {
                return Refused;
            }
            if (data[6] == 1)
            {
                bankToRead = data[2];
            }
            else
            {
                byte[] report = new byte[ReportSize];
                Array.Copy(data, report, ReportSize);
                banks[data[2]] = report;
            }
            bytesTransferred = new UIntPtr(ReportSize);
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }

        public static uint TUSBAUDIO_ClassVendorRequestIn(IntPtr deviceHandle, TUsbAudioControlRequestRecipient recipient,
            byte requestType, byte request, ushort value, ushort index, uint dataLength, byte[] data,
            out UIntPtr bytesTransferred, uint timeoutMillisecs)
        {
            // Like the OUT call, this ignores the request fields and timeout; it returns a copy of
            // the bank marked by the last OUT read request, or zeros, where the driver API reads
            // the reply from the device.
            bytesTransferred = UIntPtr.Zero;
            if (!IsCardReport(deviceHandle, dataLength, data))
            {
                return Refused;
            }
            byte[] report;
            if (bankToRead == null || !banks.TryGetValue(bankToRead.Value, out report))
            {
                report = new byte[ReportSize];
            }
            bankToRead = null;
            Array.Copy(report, data, ReportSize);
            bytesTransferred = new UIntPtr(ReportSize);
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }

        /// <summary>
        /// Both latencies are the preferred buffer plus the USB transfer delay; in safe mode the
        /// output holds one more buffer.
        /// </summary>
        public static uint TUSBAUDIO_GetASIOInstanceInfo(uint instanceIndex, TUsbAudioASIOInstanceInfo info)
        {
            if (instanceIndex != 0 || info == null)
            {
                return Refused;
            }
            info.flags = 0;
            info.activeAsioClients = 0;
            info.currentSampleRate = RunningSampleRate;
            info.preferredBufferSize = preferredBufferSize;
            info.options = asioOptions;
            info.inputLatency = preferredBufferSize + TransferDelay;
            info.outputLatency = preferredBufferSize + TransferDelay + ((asioOptions & SafeModeOption) != 0 ? preferredBufferSize : 0);
            info.supportedBufferSizes = (uint[])bufferSizes.Clone();
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }

        public static uint TUSBAUDIO_SetASIOBufferPreferredSize(uint instanceIndex, uint sampleRate, uint bufferSize, uint options)
        {
            if (instanceIndex != 0 || sampleRate != RunningSampleRate || Array.IndexOf(bufferSizes, bufferSize) < 0)
            {
                return Refused;
            }
            preferredBufferSize = bufferSize;
            asioOptions = options;
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }

        public static uint TUSBAUDIO_GetDeviceProperties(IntPtr deviceHandle, TUsbAudioDeviceProperties properties)
        {
            if (deviceHandle != CardHandle || properties == null)
            {
                return Refused;
            }
            properties.usbRevisionId = 0x0032;
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }

        /// <summary>
        /// Fixed values in this stub, where the driver API reports the version of the installed
        /// driver.
        /// </summary>
        public static uint TUSBAUDIO_GetDriverInfo(TUsbAudioDriverInfo info)
        {
            info.driverVersionMajor = 4;
            info.driverVersionMinor = 59;
            return TUsbAudioStatus.TUSBAUDIO_OK;
        }
    }

    /// <summary>
    /// The driver build limited to 192 kHz.
    /// </summary>
    public class TUsbAudioApiDllLimit192 : TUsbAudioApiDll
    {
    }

    /// <summary>
    /// The driver build without a rate limit.
    /// </summary>
    public class TUsbAudioApiDllNolimit : TUsbAudioApiDll
    {
    }
}
