/// <summary>
/// The components of a player, gathered once by PlayerController and shared with the others.
/// </summary>
[System.Serializable]
public class PlayerComponents
{
    public PlayerAgentMovement playerAgentMovement;
    public PlayerAnimator playerAnimator;
    public PlayerUISignals playerUISignals;
    public PlayerFlip playerFlip;
    public Player_Works player_Works;
    public Founder founderDuties;
    public InventoryConvent playerInventory;
    public Followable followable;
    public Follower follower;
    public ActionHomelessController actionHomeless;
    public ActionOrphansController actionOrphans;
    public ActionSickController actionSick;
    public InventoryController inventoryController;
}
