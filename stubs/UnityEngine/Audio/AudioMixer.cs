// Stand-in for Unity's audio mixer assets: the host makes a mixer's groups and snapshots; TransitionTo makes a
// snapshot the mixer's current one (CurrentSnapshot), which is all that the game observes of a mix.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>A mixer asset, as the host makes it.</summary>
        internal AudioMixer(string name)
        {
            this.name = name;
        }

        /// <summary>The snapshot last transitioned to (null before any).</summary>
        internal AudioMixerSnapshot CurrentSnapshot { get; set; }

        internal AudioMixerSnapshot AddSnapshot(string name)
        {
            var snapshot = new AudioMixerSnapshot(this) { name = name };
            return snapshot;
        }

        internal AudioMixerGroup AddGroup(string name) => new AudioMixerGroup { name = name };
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup()
        {
        }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer)
        {
            audioMixer = mixer;
        }

        public AudioMixer audioMixer { get; }

        public void TransitionTo(float timeToReach) => audioMixer.CurrentSnapshot = this;
    }
}
