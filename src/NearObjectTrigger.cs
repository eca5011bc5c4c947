/*
 * Child proximity trigger that turns Player-tagged colliders into IsNear reports for whoever
 * subscribes, such as InteractuableObjectBase.OnIsNear.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Reports the player entering and leaving, but only while the player is not working (Busy).
/// </summary>
public class NearObjectTrigger : MonoBehaviour
{
    const string PLAYER = "Player";

    public UnityAction<bool> IsNear ;

    /// <summary>
    /// False reports "near" once on enter, and true repeats it on every stay step; leaving is
    /// reported in both modes. The Player-tagged collider must carry a PlayerController.
    /// </summary>
    [SerializeField] bool keepUpdateIsNear;
    public void UpdatePlayer()
    {
        IsNear?.Invoke(false);
    }
    void OnTriggerEnter(Collider col)
    {
        if (!keepUpdateIsNear && col.CompareTag(PLAYER) && col.GetComponent<PlayerController>().currentWorkState != PlayerState.Busy)
            IsNear?.Invoke(true);
    }

    void OnTriggerStay(Collider col)
    {
        if(keepUpdateIsNear && col.CompareTag(PLAYER) && col.GetComponent<PlayerController>().currentWorkState != PlayerState.Busy)
            IsNear?.Invoke(true);
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag(PLAYER) && col.GetComponent<PlayerController>().currentWorkState != PlayerState.Busy)
            IsNear?.Invoke(false);
    }
}
