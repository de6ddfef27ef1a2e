/*
 * Keeps ten equalizer band levels and moves them to and from the device through an AudioLibModel
 * as 64-byte command buffers. The constructor writes a header into the set buffer. Each band
 * setter stores its value, marks that band's slot in the buffer, and sends the whole buffer
 * through SetEQCommand. GetEQCommand rewrites the header of the same buffer, sends it as a
 * request, and copies the reply's band bytes into the fields that the getters return. Flags and
 * values written by one call stay in the set buffer and go out again with every later send.
 */
using System;

using Library.Model;

namespace Library.Model
{
    public class AudioEQModel 
    {
        /// <summary>
        /// Sent whole on every set or get. Bytes 0-2 and 8 form the header, and byte 6 is 0x00 for
        /// a set and 0x01 for a get. Bytes 9 to 28 hold one flag-and-value pair per band, and bytes
        /// 29 to 63 are never written here.
        /// </summary>
        private byte[] _usbSetCommand = new byte[64];
        private byte[] _usbGetCommand = new byte[64];

        /// <summary>
        /// Each instance makes its own AudioLibModel, but that class keeps the device handle in
        /// static fields, so every instance reaches the same opened device.
        /// </summary>
        AudioLibModel usbLib = new AudioLibModel();

        #region Variable EQ
     
     
        /// <summary>
        /// These are cached levels. A setter writes them before sending, and GetEQCommand replaces
        /// them only on a successful read, so a getter returns the last value set or read, not a
        /// live device value.
        /// </summary>
        private int eq32Hzset;
        private int eq64Hzset;
        private int eq125Hzset;
        private int eq250Hzset;
        private int eq500Hzset;
        private int eq1KHzset;
        private int eq2KHzset;
        private int eq4KHzset;
        private int eq8KHzset;
        private int eq16KHzset;




        #endregion

        #region JALNOVEX_XMOS_basic_header

        byte bySetJalnovexXmosCmd = 0xEA;
        byte bySetJalnovexXmosCmd1 = 0x01;//XMOS = 1
        byte bySetJalnovexXmosCmd2 = 0x30;//EQ mode = 0x30

        // other mode
        byte bySetJalnovexXmosCmd_SPDIF = 0x01;

        #endregion JALNOVEX_XMOS_basic_header

        #region Constructor
        public AudioEQModel()
        {
            _usbSetCommand[0] = bySetJalnovexXmosCmd;
            _usbSetCommand[1] = bySetJalnovexXmosCmd1;
            _usbSetCommand[2] = bySetJalnovexXmosCmd2;
            _usbSetCommand[8] = bySetJalnovexXmosCmd_SPDIF;

            System.Console.WriteLine("===================== public LedVM() ================");

        }
        #endregion

        #region EQ
        /// <summary>
        /// Every band whose flag byte has ever been set to 0x01 is sent again with its stored
        /// value, not just the band that triggered this call.
        /// </summary>
        public void SetEQCommand()
        {
            _usbSetCommand[0] = bySetJalnovexXmosCmd;
            _usbSetCommand[1] = bySetJalnovexXmosCmd1;
            _usbSetCommand[2] = bySetJalnovexXmosCmd2;
            _usbSetCommand[6] = 0x00;
            _usbSetCommand[8] = bySetJalnovexXmosCmd_SPDIF;

            // No result comes back, so a failed transfer still leaves the setter's field changed.
            usbLib.CmdSetUSB(_usbSetCommand);

            // Blocks the caller for 30 ms after each send, so setting all ten bands in a row takes
            // at least 300 ms.
            System.Threading.Thread.Sleep(30);
        }

        public void GetEQCommand()
        {
            // This reuses the set buffer. Bytes 3-8 get new values (byte 6 = 0x01, byte 8 = 0x00),
            // and these stay in place until the next SetEQCommand rewrites bytes 0-2, 6 and 8.
            _usbSetCommand[0] = bySetJalnovexXmosCmd;
            _usbSetCommand[1] = bySetJalnovexXmosCmd1;
            _usbSetCommand[2] = bySetJalnovexXmosCmd2;
            _usbSetCommand[3] = 0x00;
            _usbSetCommand[4] = 0x00;
            _usbSetCommand[5] = 0x00;
            _usbSetCommand[6] = 0x01;
            _usbSetCommand[7] = 0x00;
            _usbSetCommand[8] = 0x00;

            // The band values below are read from the card's reply. When the read fails, they
            // keep their values.
            byte[] reply = usbLib.CmdGetUSB(_usbSetCommand);
            if (reply == null)
            {
                return;
            }
            // The reference is replaced, not copied into, so this buffer is whatever array the
            // read returned.
            _usbGetCommand = reply;


            // Each band is read from the even offset matching its setter's value byte. A byte
            // reads back as 0 to 255, so a level sent as -3 (0xFD) is returned as 253.
            eq32Hzset = _usbGetCommand[10]; //dB
            eq64Hzset = _usbGetCommand[12]; //dB
            eq125Hzset = _usbGetCommand[14]; //dB
            eq250Hzset = _usbGetCommand[16]; //dB
            eq500Hzset = _usbGetCommand[18]; //dB
            eq1KHzset = _usbGetCommand[20]; //dB
            eq2KHzset = _usbGetCommand[22]; //dB
            eq4KHzset = _usbGetCommand[24]; //dB
            eq8KHzset = _usbGetCommand[26]; //dB
            eq16KHzset = _usbGetCommand[28]; //dB
        }


        ///<summary>Set Eq 32Hz</summary>
        public int Eq32Hzset
        {
            get { return eq32Hzset; }
            set
            {
                eq32Hzset = value;
                // The flag byte is never cleared, so after the first assignment this band goes out
                // with every later send, including sends triggered by other bands.
                _usbSetCommand[9] = 0x01;
                // In an unchecked context the cast keeps the low 8 bits: 6 becomes 0x06, 256
                // becomes 0x00, and -1 becomes 0xFF.
                _usbSetCommand[10] = (byte)eq32Hzset;
               
                SetEQCommand();
                
            }
        }
        ///<summary>Set Eq 64Hz</summary>
        public int Eq64Hzset
        {
            get { return eq64Hzset; }
            set
            {
                eq64Hzset = value;
                // Band n, counting 32Hz as 0, uses flag byte 9+2n and value byte 10+2n, so 64Hz
                // uses bytes 11 and 12.
                _usbSetCommand[11] = 0x01;
                _usbSetCommand[12] = (byte)eq64Hzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 125Hz</summary>
        public int Eq125Hzset
        {

            get { return eq125Hzset; }
            set
            {
                eq125Hzset = value;
                _usbSetCommand[13] = 0x01;
                _usbSetCommand[14] = (byte)eq125Hzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 250Hz</summary>
        public int Eq250Hzset
        {

            get { return eq250Hzset; }
            set
            {
                eq250Hzset = value;
                _usbSetCommand[15] = 0x01;
                _usbSetCommand[16] = (byte)eq250Hzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 500Hz</summary>
        public int Eq500Hzset
        {

            get { return eq500Hzset; }
            set
            {
                eq500Hzset = value;
                _usbSetCommand[17] = 0x01;
                _usbSetCommand[18] = (byte)eq500Hzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 1K</summary>
        public int Eq1KHzset
        {

            get { return eq1KHzset; }
            set
            {
                eq1KHzset = value;
                _usbSetCommand[19] = 0x01;
                _usbSetCommand[20] = (byte)eq1KHzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 2K</summary>
        public int Eq2KHzset
        {

            get { return eq2KHzset; }
            set
            {
                eq2KHzset = value;
                _usbSetCommand[21] = 0x01;
                _usbSetCommand[22] = (byte)eq2KHzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 4K</summary>
        public int Eq4KHzset
        {

            get { return eq4KHzset; }
            set
            {
                eq4KHzset = value;
                _usbSetCommand[23] = 0x01;
                _usbSetCommand[24] = (byte)eq4KHzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 8K</summary>
        public int Eq8KHzset
        {

            get { return eq8KHzset; }
            set
            {
                eq8KHzset = value;
                _usbSetCommand[25] = 0x01;
                _usbSetCommand[26] = (byte)eq8KHzset;

                SetEQCommand();
            }
        }
        ///<summary>Set Eq 16K</summary>
        public int Eq16KHzset
        {
            get { return eq16KHzset; }
            set
            {
                eq16KHzset = value;
                _usbSetCommand[27] = 0x01;
                _usbSetCommand[28] = (byte)eq16KHzset;

                SetEQCommand();
            }
        }

        #endregion
    }
}
