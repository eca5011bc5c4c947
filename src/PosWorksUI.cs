/*
 * Holds one flag saying whether this UI position is occupied.
 */
using UnityEngine;


public class PosWorksUI : MonoBehaviour
{
    private bool isOccupied;
    public bool IsOccupied { get => isOccupied; }
    public void OccupiedSlot(bool _isOccupied) => isOccupied = _isOccupied;
    
}
