// Stand-in for Unity's AudioClip and AudioSource: no sound is made; a playing source's position advances with the
// unscaled clock at the clip's frequency (times pitch) while not paused, and it stops at the clip's end (back to
// 0, as Unity does) unless it loops.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        AudioClip _clip;
        double _position;
        bool _playing;
        bool _paused;

        public AudioClip clip
        {
            get => _clip;
            set
            {
                if (value == _clip) return;
                Stop();
                _clip = value;
            }
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying => _playing && !_paused;

        public int timeSamples
        {
            get => (int)_position;
            set => _position = _clip == null ? 0 : Mathf.Clamp(value, 0, _clip.samples);
        }

        /// <summary>Plays from the position set while stopped, or from the start when already playing.</summary>
        public void Play()
        {
            if (_clip == null) return;
            if (_playing) _position = 0;
            _playing = true;
            _paused = false;
        }

        public void Pause()
        {
            if (_playing) _paused = true;
        }

        public void UnPause() => _paused = false;

        public void Stop()
        {
            _playing = _paused = false;
            _position = 0;
        }

        void Update()
        {
            if (!isPlaying || _clip == null) return;
            _position += Time.unscaledDeltaTime * _clip.frequency * pitch;
            if (_position < _clip.samples) return;
            if (loop) _position %= _clip.samples;
            else Stop();
        }
    }
}
