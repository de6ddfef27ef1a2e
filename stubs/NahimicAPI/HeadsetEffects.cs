// Stand-in for the Nahimic effects service (NahimicAPI), not the product's code: the service is
// running, and its effect settings are one state in memory, shared by every HeadsetEffects.
using System.Collections.Generic;

namespace NahimicAPI
{
    public enum ReverbFilter
    {
        Studio,
        Theater,
        Live,
        Cave,
        Church,
        Stadium
    }

    public enum SmartVolumeLoudness
    {
        Louder = 0,
        Balanced = 1,
        Softer = 2
    }

    public enum EqualizerBands
    {
        Band1,
        Band2,
        Band3,
        Band4,
        Band5,
        Band6,
        Band7,
        Band8,
        Band9,
        Band10
    }

    public enum ProfileType
    {
    }

    public interface IHeadsetEffects
    {
        bool GetRenderState();
        void SetRenderState(bool state);
        bool GetCaptureState();
        void SetCaptureState(bool state);
        bool GetSmartVolumeState();
        void SetSmartVolumeState(bool state);
        SmartVolumeLoudness GetSmartVolumeLoudness();
        void SetSmartVolumeLoudness(SmartVolumeLoudness loudness);
        float GetSmartVolumeGain();
        void SetSmartVolumeGain(float gain);
        bool GetVoiceClarityState();
        void SetVoiceClarityState(bool state);
        float GetVoiceClarityGain();
        void SetVoiceClarityGain(float gain);
        bool GetBassBoostState();
        void SetBassBoostState(bool state);
        float GetBassBoostGain();
        void SetBassBoostGain(float gain);
        bool GetTrebleBoostState();
        void SetTrebleBoostState(bool state);
        float GetTrebleBoostGain();
        void SetTrebleBoostGain(float gain);
        bool GetReverbState();
        void SetReverbState(bool state);
        ReverbFilter GetReverbFilter();
        void SetReverbFilter(ReverbFilter filter);
        float GetReverbGain();
        void SetReverbGain(float gain);
        bool GetSurroundState();
        void SetSurroundState(bool state);
        bool GetUpmixState();
        void SetUpmixState(bool state);
        bool GetNoiseReductionState();
        void SetNoiseReductionState(bool state);
        float GetNoiseReductionLevel();
        void SetNoiseReductionLevel(float level);
        bool GetVolumeStabilizerState();
        void SetVolumeStabilizerState(bool state);
        float GetVolumeStabilizerLevel();
        void SetVolumeStabilizerLevel(float level);
        bool GetEqualizerState();
        void SetEqualizerState(bool state);
        void SetEqualizerBandGains(Dictionary<EqualizerBands, float> gains);
        ProfileType GetActiveProfile();
        void SetActiveProfile(ProfileType profile);
    }

    public class HeadsetEffects : IHeadsetEffects
    {
        private static bool renderState, captureState, smartVolumeState, voiceClarityState, bassBoostState,
            trebleBoostState, reverbState, surroundState, upmixState, noiseReductionState,
            volumeStabilizerState, equalizerState;
        private static float smartVolumeGain, voiceClarityGain, bassBoostGain, trebleBoostGain, reverbGain,
            noiseReductionLevel, volumeStabilizerLevel;
        private static SmartVolumeLoudness smartVolumeLoudness;
        private static ReverbFilter reverbFilter;
        private static ProfileType activeProfile;
        private static readonly Dictionary<EqualizerBands, float> equalizerBandGains = new Dictionary<EqualizerBands, float>();

        public bool GetRenderState() { return renderState; }
        public void SetRenderState(bool state) { renderState = state; }
        public bool GetCaptureState() { return captureState; }
        public void SetCaptureState(bool state) { captureState = state; }
        public bool GetSmartVolumeState() { return smartVolumeState; }
        public void SetSmartVolumeState(bool state) { smartVolumeState = state; }
        public SmartVolumeLoudness GetSmartVolumeLoudness() { return smartVolumeLoudness; }
        public void SetSmartVolumeLoudness(SmartVolumeLoudness loudness) { smartVolumeLoudness = loudness; }
        public float GetSmartVolumeGain() { return smartVolumeGain; }
        public void SetSmartVolumeGain(float gain) { smartVolumeGain = gain; }
        public bool GetVoiceClarityState() { return voiceClarityState; }
        public void SetVoiceClarityState(bool state) { voiceClarityState = state; }
        public float GetVoiceClarityGain() { return voiceClarityGain; }
        public void SetVoiceClarityGain(float gain) { voiceClarityGain = gain; }
        public bool GetBassBoostState() { return bassBoostState; }
        public void SetBassBoostState(bool state) { bassBoostState = state; }
        public float GetBassBoostGain() { return bassBoostGain; }
        public void SetBassBoostGain(float gain) { bassBoostGain = gain; }
        public bool GetTrebleBoostState() { return trebleBoostState; }
        public void SetTrebleBoostState(bool state) { trebleBoostState = state; }
        public float GetTrebleBoostGain() { return trebleBoostGain; }
        public void SetTrebleBoostGain(float gain) { trebleBoostGain = gain; }
        public bool GetReverbState() { return reverbState; }
        public void SetReverbState(bool state) { reverbState = state; }
        public ReverbFilter GetReverbFilter() { return reverbFilter; }
        public void SetReverbFilter(ReverbFilter filter) { reverbFilter = filter; }
        public float GetReverbGain() { return reverbGain; }
        public void SetReverbGain(float gain) { reverbGain = gain; }
        public bool GetSurroundState() { return surroundState; }
        public void SetSurroundState(bool state) { surroundState = state; }
        public bool GetUpmixState() { return upmixState; }
        public void SetUpmixState(bool state) { upmixState = state; }
        public bool GetNoiseReductionState() { return noiseReductionState; }
        public void SetNoiseReductionState(bool state) { noiseReductionState = state; }
        public float GetNoiseReductionLevel() { return noiseReductionLevel; }
        public void SetNoiseReductionLevel(float level) { noiseReductionLevel = level; }
        public bool GetVolumeStabilizerState() { return volumeStabilizerState; }
        public void SetVolumeStabilizerState(bool state) { volumeStabilizerState = state; }
        public float GetVolumeStabilizerLevel() { return volumeStabilizerLevel; }
        public void SetVolumeStabilizerLevel(float level) { volumeStabilizerLevel = level; }
        public bool GetEqualizerState() { return equalizerState; }
        public void SetEqualizerState(bool state) { equalizerState = state; }
        public ProfileType GetActiveProfile() { return activeProfile; }
        public void SetActiveProfile(ProfileType profile) { activeProfile = profile; }

        public void SetEqualizerBandGains(Dictionary<EqualizerBands, float> gains)
        {
            foreach (KeyValuePair<EqualizerBands, float> gain in gains)
            {
                equalizerBandGains[gain.Key] = gain.Value;
            }
        }
    }
}
