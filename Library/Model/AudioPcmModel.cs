/*
 * Keeps one 64-byte USB command buffer and passes it to AudioLibModel.CmdSetUSB. Setting either
 * selection property rewrites bytes 28 and 33 from both selections and sends the whole buffer
 * right away. The other bytes are never written after the first three, so they stay zero.
 */
using Library.Properties;
using System.Data.SqlTypes;
namespace Library.Model
{
    public class AudioPcmModel
    {
         byte[] _usbSetCommand = new byte[64] ;
         AudioLibModel usbLib = new AudioLibModel();

         byte bySetPCMCmd0 = 0xEA;
         byte bySetPCMCmd1 = 1;
         byte bySetPCMCmd2 = 0x11;

        private int _isPCMmodeSelectSpeaker = -1;
        private int _isPCMmodeSelectLinein = 0;

        public AudioPcmModel()
		{
            _usbSetCommand[0] = bySetPCMCmd0;
            _usbSetCommand[1] = bySetPCMCmd1;
            _usbSetCommand[2] = bySetPCMCmd2;

            // Field initializers have already run, so usbLib exists here; each of these two
            // assignments sends a command, so constructing the object sends two.
            IsPCMmodeSelectSpeaker = 0;
            IsPCMmodeSelectLinein = 0;
		}

        void Set_PCM_Filter()
        {
            // The byte cast comes before the + 128, so the sum is an int and is cast back when
            // stored. For example, speaker 2 gives 130 at byte 28, and in an unchecked context 200
            // becomes 328 and wraps to 72.
            var _renderEffectIndex = (byte)IsPCMmodeSelectSpeaker + 128;
            var _captureEffectIndex = (byte)IsPCMmodeSelectLinein + 128;
            _usbSetCommand[28] = (byte)_renderEffectIndex;
            _usbSetCommand[33] = (byte)_captureEffectIndex;
            SetPCMCommand();
        }

        public int IsPCMmodeSelectSpeaker
        {
            get
            {
                return _isPCMmodeSelectSpeaker;
            }

            set
            {
                _isPCMmodeSelectSpeaker = value;
                Set_PCM_Filter();
            }
        }

        public int IsPCMmodeSelectLinein
        {
            get
            {
                return _isPCMmodeSelectLinein;
            }

            set
            {
                _isPCMmodeSelectLinein = value;
                Set_PCM_Filter();
            }
        }

        /// <summary>
        /// Bytes 0 to 2 are written again before every send.
        /// </summary>
        public void SetPCMCommand()
        {
            _usbSetCommand[0] = bySetPCMCmd0;
            _usbSetCommand[1] = bySetPCMCmd1;
            _usbSetCommand[2] = bySetPCMCmd2;

            usbLib.CmdSetUSB(_usbSetCommand);
        }

    }
}
