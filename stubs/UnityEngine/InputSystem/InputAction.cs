// Stand-in for UnityEngine.InputSystem.InputAction: no devices are read; a host or test fires the action with
// Press and Release, which reach its listeners only while it is enabled.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            internal CallbackContext(InputAction action) => this.action = action;

            public InputAction action { get; }
        }

        internal static readonly List<InputAction> enabledActions = new List<InputAction>();

        static InputAction() => Host.Resetting += enabledActions.Clear;

        public InputAction(string name = null) => this.name = name;

        public string name { get; }
        public bool enabled => enabledActions.Contains(this);

        public event Action<CallbackContext> started, performed, canceled;

        public void Enable()
        {
            if (!enabled) enabledActions.Add(this);
        }

        public void Disable() => enabledActions.Remove(this);

        // For the host or a test: the control goes down (started, then performed).
        public void Press()
        {
            if (!enabled) return;
            started?.Invoke(new CallbackContext(this));
            if (enabled) performed?.Invoke(new CallbackContext(this));
        }

        // For the host or a test: the control goes up (canceled).
        public void Release()
        {
            if (enabled) canceled?.Invoke(new CallbackContext(this));
        }
    }
}
