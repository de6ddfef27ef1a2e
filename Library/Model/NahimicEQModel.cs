/*
 * Wraps a NahimicAPI HeadsetEffects object. The equalizer switch and the active profile pass
 * straight through to it. The ten band properties map by order to Band1 through Band10 and work
 * through a local gain dictionary: each setter stores its value and then hands the whole
 * dictionary to SetEqualizerBandGains. Getters read only that dictionary, not the device. So they
 * return what this instance last set, and they miss changes made elsewhere or by a profile switch.
 * The IMMNotificationClient handlers are empty, so device events leave this state unchanged.
 */
using MyNetLibrary.Class;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using NahimicAPI;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Library.Model
{
    public class NahimicEQModel : IMMNotificationClient
    {
        private readonly MMDeviceEnumerator _deviceEnumerator = new MMDeviceEnumerator();
        private readonly IHeadsetEffects _headsetEffects = new HeadsetEffects();
        /// <summary>
        /// Holds the band gains set through this instance only; a band is absent until its setter
        /// runs.
        /// </summary>
        private readonly Lazy<Dictionary<EqualizerBands, float>> _equalizerBandGains;

        public NahimicEQModel()
        {
            // Lazy creates the empty dictionary on first band access, not in the constructor.
            _equalizerBandGains = new Lazy<Dictionary<EqualizerBands, float>>(() => new Dictionary<EqualizerBands, float>());
        }

        public bool EqualizerState
        {
            get
            {
                return _headsetEffects.GetEqualizerState();
            }
            set
            {
                _headsetEffects.SetEqualizerState(value);
            }
        }

        public float EQ31Hz
        {
            get
            {
                // The Dictionary indexer throws KeyNotFoundException when the band has not been
                // set yet, so every band getter fails before its setter runs.
                return _equalizerBandGains.Value[EqualizerBands.Band1];
            }
            set
            {
                // The whole dictionary is passed, not just this band. For example, setting EQ1kHz
                // to 3 passes {Band6: 3}, and then setting EQ31Hz to -2 passes {Band6: 3, Band1:
                // -2}.
                _equalizerBandGains.Value[EqualizerBands.Band1] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ62Hz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band2];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band2] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ125Hz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band3];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band3] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ250Hz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band4];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band4] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ500Hz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band5];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band5] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ1kHz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band6];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band6] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ2kHz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band7];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band7] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ4kHz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band8];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band8] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ8kHz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band9];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band9] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        public float EQ16kHz
        {
            get
            {
                return _equalizerBandGains.Value[EqualizerBands.Band10];
            }
            set
            {
                _equalizerBandGains.Value[EqualizerBands.Band10] = value;
                _headsetEffects.SetEqualizerBandGains(_equalizerBandGains.Value);
            }
        }

        /// <summary>
        /// Reads and writes go straight to HeadsetEffects. Changing the profile does not update the
        /// stored band gains.
        /// </summary>
        public ProfileType Profile
        {
            get
            {
                return _headsetEffects.GetActiveProfile();
            }
            set
            {
                _headsetEffects.SetActiveProfile(value);
            }
        }

        /// <summary>
        /// These handlers do nothing, so default-device, add, remove, state and property changes
        /// never touch the stored gains.
        /// </summary>
        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
        }

        public void OnDeviceAdded(string pwstrDeviceId)
        {
        }

        public void OnDeviceRemoved(string deviceId)
        {
        }

        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
        }

        public void OnPropertyValueChanged(string pwstrDeviceId, PropertyKey key)
        {
        }
    }
}
