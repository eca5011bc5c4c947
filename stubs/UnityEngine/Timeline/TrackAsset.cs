// Stand-in for UnityEngine.Timeline.TrackAsset: a track and whether it is muted.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TrackAsset : PlayableAsset
    {
        public bool muted { get; set; }
    }
}
