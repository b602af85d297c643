// Stand-in for Koreographer's Koreography data: a source clip, one tempo (samples per beat) and tracks of
// events at sample positions. The host builds them in code (the Koreography assets of a Unity project).
using System.Collections.Generic;
using UnityEngine;

namespace SonicBloom.Koreo
{
    public delegate void KoreographyEventCallback(KoreographyEvent koreoEvent);

    public class KoreographyEvent
    {
        public int StartSample { get; set; }
        public int EndSample { get; set; }
    }

    public class KoreographyTrack : ScriptableObject
    {
        private readonly List<KoreographyEvent> _events = new List<KoreographyEvent>();

        public string EventID { get; set; } = "";

        /// <summary>Adds an event, keeping the track in start order.</summary>
        public void AddEvent(KoreographyEvent koreoEvent)
        {
            var index = _events.FindLastIndex(e => e.StartSample <= koreoEvent.StartSample) + 1;
            _events.Insert(index, koreoEvent);
        }

        public List<KoreographyEvent> GetAllEvents()
        {
            return new List<KoreographyEvent>(_events);
        }
    }

    public class Koreography : ScriptableObject
    {
        private readonly List<KoreographyTrack> _tracks = new List<KoreographyTrack>();

        public AudioClip SourceClip { get; set; }

        /// <summary>The tempo: how many samples of the source clip one beat lasts.</summary>
        public int SamplesPerBeat { get; set; } = 1;

        /// <summary>The sample time the Koreographer playing this Koreography reached last.</summary>
        internal int LatestSampleTime { get; set; }

        public void AddTrack(KoreographyTrack track)
        {
            _tracks.Add(track);
        }

        public KoreographyTrack GetTrackAtIndex(int index)
        {
            return index >= 0 && index < _tracks.Count ? _tracks[index] : null;
        }

        internal IEnumerable<KoreographyTrack> Tracks => _tracks;

        public int GetLatestSampleTime()
        {
            return LatestSampleTime;
        }

        public double GetBeatTimeFromSampleTime(int sampleTime)
        {
            return (double)sampleTime / SamplesPerBeat;
        }
    }
}
