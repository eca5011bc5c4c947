/*
 * Serializable settings for one of Jeanne's states: the state itself, the walk and run speeds, and
 * the prefab of the follower.
 */
using UnityEngine;

[System.Serializable]
public class JeanneChapter2States
{
    [Tooltip("En que estado va a estar juana")]
    public JeanneState jeanneCurrentState;

    [Tooltip("Se coloca a que velocidad caminará juana")]
    public float walkspeed;

    /// <summary>
    /// According to the tooltip, a run speed of 0 means she does not run.
    /// </summary>
    [Tooltip("Se coloca si juana va a poder correr, si es 0 no correrá")]
    public float runSpeed;

    [Tooltip("Se coloca el prefab de quien va a seguir a juana")]
    public GameObject followerPrefab;

    public enum JeanneState
    {
        Normal,
        Pregnant,
        PregnantAndSon,
        Normal20s,
        Normal30s,
        Normal36years,
        None
    }
}
