// Stand-in for UnityEngine.Behaviour: a component that can be enabled; the frame loop keeps its life-cycle state.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        // pending: made inside a build, waiting to wake; awoken: Awake ran; isOn: OnEnable ran (and no OnDisable since); started: Start ran.
        internal bool pending, awoken, isOn, started;

        public virtual bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                UnityStandIn.Loop.Sync(this);
            }
        }

        public bool isActiveAndEnabled => enabled && go.activeInHierarchy;

        // Called once per frame after Update for every active and enabled Behaviour; stand-ins that change over time override it.
        internal virtual void StandInTick() { }
    }
}
