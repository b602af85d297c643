// Stand-in for Koreographer's Koreographer component: it sits on a music player object, follows the
// AudioSource there playing the loaded Koreography, and calls the callbacks registered for an event ID when
// playback passes the events of the tracks with that ID, EventDelayInSeconds later.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SonicBloom.Koreo
{
    public class Koreographer : MonoBehaviour
    {
        /// <summary>How long after playback passes an event its callbacks run.</summary>
        public float EventDelayInSeconds;

        private readonly Dictionary<string, List<KoreographyEventCallback>> _callbacks =
            new Dictionary<string, List<KoreographyEventCallback>>();
        private Koreography _koreography;
        private AudioSource _audioSource;

        /// <summary>The delayed sample time already processed; events after it are still due.</summary>
        private int _processedSample;

        public void RegisterForEvents(string eventId, KoreographyEventCallback callback)
        {
            if (!_callbacks.TryGetValue(eventId, out var list))
            {
                list = new List<KoreographyEventCallback>();
                _callbacks[eventId] = list;
            }
            list.Add(callback);
        }

        /// <summary>Drops every callback whose target is the given object.</summary>
        public void UnregisterForAllEvents(object obj)
        {
            foreach (var list in _callbacks.Values)
            {
                list.RemoveAll(callback => ReferenceEquals(callback.Target, obj));
            }
        }

        public Koreography GetKoreographyAtIndex(int index)
        {
            return index == 0 ? _koreography : null;
        }

        public int GetMusicSampleTime()
        {
            return _koreography != null && _audioSource != null ? _audioSource.timeSamples : 0;
        }

        public int GetMusicSampleLength()
        {
            return _koreography != null && _koreography.SourceClip != null ? _koreography.SourceClip.samples : 0;
        }

        /// <summary>Called by the SimpleMusicPlayer on this object when it loads a song.</summary>
        internal void Load(Koreography koreography, AudioSource source, int startSampleTime)
        {
            _koreography = koreography;
            _audioSource = source;
            _processedSample = startSampleTime - DelaySamples() - 1;
            koreography.LatestSampleTime = _processedSample + 1;
        }

        private int DelaySamples()
        {
            var clip = _koreography != null ? _koreography.SourceClip : null;
            return clip != null ? Mathf.RoundToInt(EventDelayInSeconds * clip.frequency) : 0;
        }

        private void Update()
        {
            if (_koreography == null || _audioSource == null || _audioSource.clip != _koreography.SourceClip)
            {
                return;
            }

            var current = _audioSource.timeSamples - DelaySamples();
            var from = _processedSample;
            _processedSample = current;
            _koreography.LatestSampleTime = current;
            if (current <= from)
            {
                return; // paused, or playback jumped back: nothing passed
            }

            foreach (var track in _koreography.Tracks.ToList())
            {
                if (!_callbacks.TryGetValue(track.EventID, out var list) || list.Count == 0)
                {
                    continue;
                }
                foreach (var koreoEvent in track.GetAllEvents().Where(e => e.StartSample > from && e.StartSample <= current))
                {
                    foreach (var callback in list.ToList())
                    {
                        callback(koreoEvent);
                    }
                }
            }
        }
    }
}
