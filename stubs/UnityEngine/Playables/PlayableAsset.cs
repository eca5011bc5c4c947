// Stand-in for UnityEngine.Playables.PlayableAsset: an asset a PlayableDirector plays, of a duration the host sets.
namespace UnityEngine.Playables
{
    public class PlayableAsset : Object
    {
        // Seconds.
        public virtual double duration { get; set; }
    }
}
