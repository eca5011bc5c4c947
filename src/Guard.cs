using UnityEngine;

/// <summary>
/// One guard's setup for a level, as StealthXMLManager reads it from XML/Stealth.
/// </summary>
public class Guard
{
    // "Moving" makes a MovementGuard; any other type a StaticGuard.
    public string typeOfGuard;
    public Vector3 posToSpawn;
    public float posOneToMove;
    public float posTwoToMove;
    public float rotateTimeOne;
    public float rotateTimeTwo;
    public float visonRange;
    public float walkSpeed;
    // 1-based index into the guard character prefabs; 7 reuses the first one carrying a baby.
    public int skin;
    // Chore played at each turn: 0 waits, 1 works, 2 sweeps, 3 cooks.
    public int work;
}
