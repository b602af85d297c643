// Stand-in for Unity's audio mixer assets: a mixer holds groups and snapshots; TransitionTo makes a snapshot the
// mixer's current one (CurrentSnapshot), which is all that the game observes of a mix.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly List<AudioMixerSnapshot> _snapshots = new List<AudioMixerSnapshot>();

        /// <summary>A mixer asset, as the host makes it.</summary>
        internal AudioMixer(string name)
        {
            this.name = name;
        }

        /// <summary>The snapshot last transitioned to (null before any).</summary>
        internal AudioMixerSnapshot CurrentSnapshot { get; set; }

        public AudioMixerSnapshot FindSnapshot(string name) => _snapshots.FirstOrDefault(s => s.name == name);

        internal AudioMixerSnapshot AddSnapshot(string name)
        {
            var snapshot = new AudioMixerSnapshot(this) { name = name };
            _snapshots.Add(snapshot);
            return snapshot;
        }

        internal AudioMixerGroup AddGroup(string name) => new AudioMixerGroup(this) { name = name };
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer)
        {
            audioMixer = mixer;
        }

        public AudioMixer audioMixer { get; }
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
