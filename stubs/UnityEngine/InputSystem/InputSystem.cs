// Stand-in for UnityEngine.InputSystem.InputSystem: lists the enabled actions, so a host or test can find one to fire.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        public static List<InputAction> ListEnabledActions() => new List<InputAction>(InputAction.enabledActions);
    }
}
