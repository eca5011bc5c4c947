using Puppet2D;

/// <summary>
/// Animator of the characters the game moves (guides, workers, students). Rotate keeps its
/// Puppet2D rig in step with the turn its owner has just given the character.
/// </summary>
public class AnimatorAI : AnimatorManager
{
    public void Rotate(bool flip)
    {
        if (TryGetComponent(out Puppet2D_GlobalControl puppet))
        {
            puppet.flip = flip;
        }
    }
}
