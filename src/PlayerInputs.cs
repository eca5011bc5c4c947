/*
 * Builds an input action map, MouseInputs, with one PressRightClick action, and exposes it through
 * a small struct that reads the wrapper's fields and enables or disables the whole map.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The class Unity generates from the project's input actions: the MouseInputs map with its
/// PressRightClick action.
/// </summary>
public class PlayerInputs
{
    private readonly InputActionMap m_MouseInputs;
    private readonly InputAction m_MouseInputs_PressRightClick;

    public PlayerInputs()
    {
        m_MouseInputs = new InputActionMap("MouseInputs");
        m_MouseInputs_PressRightClick = m_MouseInputs.AddAction("PressRightClick");
    }

    /// <summary>
    /// Each access builds a new struct, yet every copy reads the same map, so enabling it through
    /// one copy holds for all.
    /// </summary>
    public MouseInputsActions MouseInputs => new MouseInputsActions(this);

    public struct MouseInputsActions
    {
        private PlayerInputs m_Wrapper;
        public MouseInputsActions(PlayerInputs wrapper) { m_Wrapper = wrapper; }
        public InputAction PressRightClick => m_Wrapper.m_MouseInputs_PressRightClick;
        public InputActionMap Get() { return m_Wrapper.m_MouseInputs; }
        public void Enable() { Get().Enable(); }
        public void Disable() { Get().Disable(); }
    }
}
