// Stand-in for Koreographer's SimpleMusicPlayer: plays a Koreography's source clip on the AudioSource of its
// object and tells the Koreographer there which Koreography is loaded.
using UnityEngine;

namespace SonicBloom.Koreo.Players
{
    [RequireComponent(typeof(AudioSource))]
    public class SimpleMusicPlayer : MonoBehaviour
    {
        public bool IsPlaying => Source.isPlaying;

        private AudioSource Source => GetComponent<AudioSource>();

        public void LoadSong(Koreography koreography, int startSampleTime = 0, bool autoPlay = true)
        {
            var source = Source;
            source.Stop();
            source.clip = koreography.SourceClip;
            source.timeSamples = startSampleTime;
            var koreographer = GetComponent<Koreographer>();
            if (koreographer != null)
            {
                koreographer.Load(koreography, source, startSampleTime);
            }
            if (autoPlay)
            {
                source.Play();
            }
        }

        public void Play()
        {
            if (!Source.isPlaying)
            {
                Source.Play();
            }
        }
    }
}
