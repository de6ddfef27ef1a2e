/*
 * Opens the first enumerated USB audio device through one of three driver wrapper classes and
 * sends 64-byte requests to it. The first constructor call loads all three wrappers, and each one
 * that loads enumerates devices and opens index 0 into a shared static handle. Every later call
 * checks the wrappers in the fixed order gApi, gApiLimit192, gApiNoLimit and uses only the first
 * whose IsInitialized is true, and only while a device is open. CmdSetUSB sends a buffer, and
 * CmdGetUSB sends one and then reads a 64-byte reply. The ASIO and firmware methods go through the
 * same chosen wrapper.
 */
using System;

using Thesycon.Model;

namespace Library.Model
{
    public class AudioLibModel
    {
        /// <summary>
        /// Shared by all instances. Each wrapper that opens a device writes into it, so the last
        /// successful open in the constructor decides the handle.
        /// </summary>
        private static IntPtr hXMOSUsbDevice = IntPtr.Zero;

        private static IntPtr windowHandle = IntPtr.Zero;

        /// <summary>
        /// These are created on the first construction only. A non-null wrapper means loading was
        /// already tried, so a device that was absent then is not looked for again by later
        /// instances.
        /// </summary>
        private static TUsbAudioApiDll gApi = null;
        private static TUsbAudioApiDllLimit192 gApiLimit192 = null;
        private static TUsbAudioApiDllNolimit gApiNoLimit = null;

        /// <summary>
        /// Becomes true once any wrapper opens a device and is never reset. Every request method
        /// does nothing while it is false.
        /// </summary>
        private static bool isInitialized = false;


        /// <summary>
        /// Set only by GetFWVersion, from the high and low bytes of the device revision id.
        /// </summary>
        public uint VersionHigh;
        public uint VersionLow;
        /// <summary>
        /// These stay 0 until GetFWVersion runs with an initialized wrapper and an open device.
        /// </summary>
        private uint driverVersionMajor;
        private uint driverVersionMinor;
        /// <summary>
        /// CmdSetUSB and CmdGetUSB store the caller's array reference, not a copy, so the bytes
        /// sent are whatever the caller's array holds when the request runs.
        /// </summary>
        private byte[] _usbSetCommand;
        private byte[] _usbGetCommand;

        /// <summary>
        /// Empty until GetFWVersion runs with a device open. It then has the form " v 1.23",
        /// including the leading space.
        /// </summary>
        public string AudioDeviceFWVersion;

        /// <summary>
        /// Created once per instance, and the same object is handed to the driver on every GetASIO
        /// call.
        /// </summary>
        public TUsbAudioASIOInstanceInfo usbLibinfoASIO;

        #region Get Value
        public uint GetDriverVersionMajor
        {
            get { return driverVersionMajor; }
        }
        public uint GetDriverVersionMinor
        {
            get { return driverVersionMinor; }
        }

        #endregion

        #region Set Value

        /// <summary>
        /// The request runs synchronously and returns nothing. A failure shows only as a trace
        /// line, so callers cannot tell whether the device got the command.
        /// </summary>
        public void CmdSetUSB(byte[] usbcmd)
        {
            _usbSetCommand = usbcmd;
            OnSetReport();
        }

        public byte[] CmdGetUSB(byte[] usbcmd)
        {
            // A new reply array for each call, so an array returned to an earlier caller stays as
            // it was.
            _usbGetCommand = new byte[64];

            _usbSetCommand = usbcmd;
            // The send's status is not checked, so the read below is attempted even when the send
            // failed.
            OnSetReport();
            // The IN transfer fills the new array. When it fails, null is returned instead of a
            // reply.
            return OnGetReport() ? _usbGetCommand : null;
        }

        #endregion

        #region Request USB function
        /// <summary>
        /// Only the first wrapper reporting IsInitialized is used. If no device was opened, nothing
        /// is sent and the later wrappers are not tried.
        /// </summary>
        private void OnSetReport()
        {
            if (gApi.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    UInt32 result;
                    UIntPtr length;



                    // Sends 64 bytes from _usbSetCommand on the shared handle with a 2000 ms
                    // timeout, and the transferred length is not used. The other two branches make
                    // the same call through their own wrapper.
                    result = TUsbAudioApiDll.TUSBAUDIO_ClassVendorRequestOut(
                        hXMOSUsbDevice,
                        TUsbAudioControlRequestRecipient.TUSBAUDIO_RECIPIENT_INTERFACE,
                        0x01,
                        0x09,
                        0x01,
                        0x0300,
                        64,
                        _usbSetCommand,
                        out length,
                        2000);


                    // Check result
                    if (result != TUsbAudioStatus.TUSBAUDIO_OK)
                    {
                        // The digit in ERROR1, ERROR2 or ERROR3 tells which wrapper branch failed,
                        // and the driver status follows it.
                        System.Diagnostics.Trace.WriteLine("ERROR1 ! " + result);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("PASS1");
                    }
                }
            }
            else if (gApiLimit192.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    UInt32 result;
                    UIntPtr length;

                    result = TUsbAudioApiDllLimit192.TUSBAUDIO_ClassVendorRequestOut(
                        hXMOSUsbDevice,
                        TUsbAudioControlRequestRecipient.TUSBAUDIO_RECIPIENT_INTERFACE,
                        0x01,
                        0x09,
                        0x01,
                        0x0300,
                        64,
                        _usbSetCommand,
                        out length,
                        2000);


                    // Check result
                    if (result != TUsbAudioStatus.TUSBAUDIO_OK)
                    {
                        System.Diagnostics.Trace.WriteLine("ERROR2 ! " + result);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("PASS2");
                    }
                }
            }
            else if (gApiNoLimit.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    UInt32 result;
                    UIntPtr length;

                    result = TUsbAudioApiDllNolimit.TUSBAUDIO_ClassVendorRequestOut(
                        hXMOSUsbDevice,
                        TUsbAudioControlRequestRecipient.TUSBAUDIO_RECIPIENT_INTERFACE,
                        0x01,
                        0x09,
                        0x01,
                        0x0300,
                        64,
                        _usbSetCommand,
                        out length,
                        2000);


                    // Check result
                    if (result != TUsbAudioStatus.TUSBAUDIO_OK)
                    {
                        System.Diagnostics.Trace.WriteLine("ERROR3 ! " + result);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("PASS3");
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same wrapper choice as OnSetReport and returns true only when that wrapper
        /// reports TUSBAUDIO_OK. The reply is written into whatever array _usbGetCommand refers to
        /// at the time of the call.
        /// </summary>
        private bool OnGetReport()
        {
            if (gApi.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    UInt32 result;
                    UIntPtr length;

                    // Reads up to 64 bytes with a 5000 ms timeout. The length is ignored.
                    result = TUsbAudioApiDll.TUSBAUDIO_ClassVendorRequestIn(
                          hXMOSUsbDevice,
                          TUsbAudioControlRequestRecipient.TUSBAUDIO_RECIPIENT_INTERFACE,
                          0x01,
                          0x01,
                          0x01,
                          0x0300,
                          64,
                          _usbGetCommand,
                          out length,
                        5000
                          );
                    return result == TUsbAudioStatus.TUSBAUDIO_OK;
                }
            }
            else if (gApiLimit192.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    UInt32 result;
                    UIntPtr length;
                    result = TUsbAudioApiDllLimit192.TUSBAUDIO_ClassVendorRequestIn(
                          hXMOSUsbDevice,
                          TUsbAudioControlRequestRecipient.TUSBAUDIO_RECIPIENT_INTERFACE,
                          0x01,
                          0x01,
                          0x01,
                          0x0300,
                          64,
                          _usbGetCommand,
                          out length,
                        5000
                          );
                    return result == TUsbAudioStatus.TUSBAUDIO_OK;
                }
            }
            else if (gApiNoLimit.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    UInt32 result;
                    UIntPtr length;
                    result = TUsbAudioApiDllNolimit.TUSBAUDIO_ClassVendorRequestIn(
                          hXMOSUsbDevice,
                          TUsbAudioControlRequestRecipient.TUSBAUDIO_RECIPIENT_INTERFACE,
                          0x01,
                          0x01,
                          0x01,
                          0x0300,
                          64,
                          _usbGetCommand,
                          out length,
                        5000
                          );
                    return result == TUsbAudioStatus.TUSBAUDIO_OK;
                }
            }
            // Reached when no wrapper is initialized, or when the chosen wrapper's inner block was
            // skipped because no device is open. CmdGetUSB then returns null.
            return false;
        }
        #endregion

        #region Get_Set_ASIO
        /// <summary>
        /// Asks the chosen wrapper about ASIO instance 0, storing into usbLibinfoASIO. The status
        /// is discarded, so callers reading usbLibinfoASIO afterwards have no sign of success.
        /// </summary>
        public void GetASIO()
        {
            if (gApi.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioApiDll.TUSBAUDIO_GetASIOInstanceInfo(0, usbLibinfoASIO);
                }
            }
            else if (gApiLimit192.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioApiDllLimit192.TUSBAUDIO_GetASIOInstanceInfo(0, usbLibinfoASIO);
                }
            }
            else if (gApiNoLimit.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioApiDllNolimit.TUSBAUDIO_GetASIOInstanceInfo(0, usbLibinfoASIO);
                }
            }
        }

        /// <summary>
        /// Passes the three values unchanged to ASIO instance 0. There is no range check here and
        /// the status is ignored.
        /// </summary>
        public void SetASIO(uint _currentSampleRate, uint _bufferSize, uint _options)
        {
            if (gApi.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioApiDll.TUSBAUDIO_SetASIOBufferPreferredSize(0, _currentSampleRate, _bufferSize, _options);
                }
            }
            else if (gApiLimit192.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioApiDllLimit192.TUSBAUDIO_SetASIOBufferPreferredSize(0, _currentSampleRate, _bufferSize, _options);
                }
            }
            else if (gApiNoLimit.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioApiDllNolimit.TUSBAUDIO_SetASIOBufferPreferredSize(0, _currentSampleRate, _bufferSize, _options);
                }
            }
        }


        #endregion


        #region Get FW_Version

        /// <summary>
        /// With no initialized wrapper or no open device, the version fields and
        /// AudioDeviceFWVersion keep their previous values.
        /// </summary>
        public void GetFWVersion()
        {

            if (gApi.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioDeviceProperties devProps = new TUsbAudioDeviceProperties();
                    TUsbAudioApiDll.TUSBAUDIO_GetDeviceProperties(
                        hXMOSUsbDevice,
                        devProps);

                    // The low 16 bits of usbRevisionId are split into two hex parts, the second
                    // always two digits. For example, 0x0123 becomes " v 1.23", 0x0105 becomes
                    // " v 1.05", and 0x0017 becomes " v 0.17".
                    VersionHigh = (devProps.usbRevisionId >> 8) & 0xff;
                    VersionLow = (devProps.usbRevisionId) & 0xff;
                    if (VersionHigh == 0)
                    {
                        AudioDeviceFWVersion = (" v 0." + VersionLow.ToString("X2"));
                    }
                    else
                    {
                        // "X" prints the high byte in hex without padding and "X2" pads the low
                        // byte to two digits, so a revision id of 0x1A05 gives " v 1A.05".
                        AudioDeviceFWVersion = (" v " + VersionHigh.ToString("X") + "." + VersionLow.ToString("X2"));
                    }

                    // Driver info comes from the same wrapper as the device properties, and its
                    // status is ignored.
                    TUsbAudioDriverInfo ndi = new TUsbAudioDriverInfo();
                    TUsbAudioApiDll.TUSBAUDIO_GetDriverInfo(ndi);
                    driverVersionMajor = ndi.driverVersionMajor;
                    driverVersionMinor = ndi.driverVersionMinor;
                }
            }
            else if (gApiLimit192.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioDeviceProperties devProps = new TUsbAudioDeviceProperties();
                    TUsbAudioApiDllLimit192.TUSBAUDIO_GetDeviceProperties(
                        hXMOSUsbDevice,
                        devProps);

                    VersionHigh = (devProps.usbRevisionId >> 8) & 0xff;
                    VersionLow = (devProps.usbRevisionId) & 0xff;
                    if (VersionHigh == 0)
                    {
                        AudioDeviceFWVersion = (" v 0." + VersionLow.ToString("X2"));
                    }
                    else
                    {
                        AudioDeviceFWVersion = (" v " + VersionHigh.ToString("X") + "." + VersionLow.ToString("X2"));
                    }

                    TUsbAudioDriverInfo ndi = new TUsbAudioDriverInfo();
                    TUsbAudioApiDllLimit192.TUSBAUDIO_GetDriverInfo(ndi);
                    driverVersionMajor = ndi.driverVersionMajor;
                    driverVersionMinor = ndi.driverVersionMinor;
                }
            }
            else if (gApiNoLimit.IsInitialized == true)
            {
                if (isInitialized == true)
                {
                    TUsbAudioDeviceProperties devProps = new TUsbAudioDeviceProperties();
                    TUsbAudioApiDllNolimit.TUSBAUDIO_GetDeviceProperties(
                        hXMOSUsbDevice,
                        devProps);

                    VersionHigh = (devProps.usbRevisionId >> 8) & 0xff;
                    VersionLow = (devProps.usbRevisionId) & 0xff;
                    if (VersionHigh == 0)
                    {
                        AudioDeviceFWVersion = (" v 0." + VersionLow.ToString("X2"));
                    }
                    else
                    {
                        AudioDeviceFWVersion = (" v " + VersionHigh.ToString("X") + "." + VersionLow.ToString("X2"));
                    }

                    TUsbAudioDriverInfo ndi = new TUsbAudioDriverInfo();
                    TUsbAudioApiDllNolimit.TUSBAUDIO_GetDriverInfo(ndi);
                    driverVersionMajor = ndi.driverVersionMajor;
                    driverVersionMinor = ndi.driverVersionMinor;
                }
            }
        }
        #endregion



        #region Constructor
        /// <summary>
        /// The per-instance buffers, string and ASIO object are set up on every construction. Each
        /// static wrapper is loaded only while its field is still null.
        /// </summary>
        public AudioLibModel()
        {

            _usbSetCommand = new byte[64];
            _usbGetCommand = new byte[64];

            AudioDeviceFWVersion = "";
            usbLibinfoASIO = new TUsbAudioASIOInstanceInfo();
            if (gApi == null)
            {
                gApi = new TUsbAudioApiDll();
                gApi.LoadByGUID("{10E4D453-88A7-4710-84E1-272CD253F517}", true);

                if (gApi.IsInitialized == true)
                {
                    // Enumerate Devices
                    if (TUsbAudioApiDll.TUSBAUDIO_EnumerateDevices() == TUsbAudioStatus.TUSBAUDIO_OK)
                    {
                        // With a device count of 0, no handle is stored and isInitialized keeps
                        // its current value.
                        if (TUsbAudioApiDll.TUSBAUDIO_GetDeviceCount() > 0)
                        {
                            // open the first device
                            if (TUsbAudioApiDll.TUSBAUDIO_OpenDeviceByIndex(0, ref hXMOSUsbDevice) == TUsbAudioStatus.TUSBAUDIO_OK)
                            {
                                isInitialized = true;
                            }
                        }
                    }
                }
            }
            // Runs even when gApi already opened a device. A successful open here replaces the
            // shared handle, while isInitialized stays true.
            if (gApiLimit192 == null)
            {
                gApiLimit192 = new TUsbAudioApiDllLimit192();
                gApiLimit192.LoadByGUID("{10E4D453-88A7-4710-84E1-272CD253F517}", true);

                if (gApiLimit192.IsInitialized == true)
                {
                    // Enumerate Devices
                    if (TUsbAudioApiDllLimit192.TUSBAUDIO_EnumerateDevices() == TUsbAudioStatus.TUSBAUDIO_OK)
                    {
                        if (TUsbAudioApiDllLimit192.TUSBAUDIO_GetDeviceCount() > 0)
                        {
                            // open the first device
                            if (TUsbAudioApiDllLimit192.TUSBAUDIO_OpenDeviceByIndex(0, ref hXMOSUsbDevice) == TUsbAudioStatus.TUSBAUDIO_OK)
                            {
                                isInitialized = true;
                            }
                        }
                    }
                }
            }
            // A successful open here overwrites the handle again, so this wrapper's device handle
            // is the one that remains.
            if (gApiNoLimit == null)
            {
                gApiNoLimit = new TUsbAudioApiDllNolimit();
                gApiNoLimit.LoadByGUID("{10E4D453-88A7-4710-84E1-272CD253F517}", true);

                if (gApiNoLimit.IsInitialized == true)
                {
                    // Enumerate Devices
                    if (TUsbAudioApiDllNolimit.TUSBAUDIO_EnumerateDevices() == TUsbAudioStatus.TUSBAUDIO_OK)
                    {
                        if (TUsbAudioApiDllNolimit.TUSBAUDIO_GetDeviceCount() > 0)
                        {
                            // open the first device
                            if (TUsbAudioApiDllNolimit.TUSBAUDIO_OpenDeviceByIndex(0, ref hXMOSUsbDevice) == TUsbAudioStatus.TUSBAUDIO_OK)
                            {
                                isInitialized = true;
                            }
                        }
                    }
                }
            }
        }
        #endregion

    }
}
