using UnityEngine;

public class MovementTesting : MonoBehaviour
{
    [SerializeField]
    PlayerAgentMovement playerMove;

    [SerializeField]
    MouseInputManager mouseInput;

    // Start is called before the first frame update
    void Start()
    {
        // The input manager is wired to the player before the player itself is initialized with
        // zero arguments.
        mouseInput.Initialized(playerMove);
        playerMove.Initialized(0, 0);
    }
}
