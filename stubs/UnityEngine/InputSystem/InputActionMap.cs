// Stand-in for UnityEngine.InputSystem.InputActionMap: a named set of actions enabled and disabled together.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name = null) => this.name = name;

        public string name { get; }
        public bool enabled => actions.Exists(a => a.enabled);

        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            actions.Add(action);
            return action;
        }

        /// <summary>
        /// Matches the exact name only, unlike Unity, which also takes ids and ignores case.
        /// </summary>
        public InputAction FindAction(string actionNameOrId) => actions.Find(a => a.name == actionNameOrId);

        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
    }
}
