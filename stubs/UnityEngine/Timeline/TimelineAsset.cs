// Stand-in for UnityEngine.Timeline.TimelineAsset: a PlayableAsset holding its output tracks, as the host adds them.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> tracks = new List<TrackAsset>();

        // Null when there is no track at that index.
        public TrackAsset GetOutputTrack(int index) => index >= 0 && index < tracks.Count ? tracks[index] : null;

        public T CreateTrack<T>(string trackName) where T : TrackAsset, new()
        {
            var track = new T { name = trackName };
            tracks.Add(track);
            return track;
        }
    }
}
