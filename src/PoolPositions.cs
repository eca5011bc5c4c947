/*
 * Hands out numbered UI slots from the PosWorksUI children, marking them occupied, and frees them
 * all at once. Inicialize must run first so the slot array is filled.
 */
using UnityEngine;

public class PoolPositions : MonoBehaviour
{
    [SerializeField] PosWorksUI[] positions;

    public void Inicialize()
    {
        positions = GetComponentsInChildren<PosWorksUI>();
    }

    /// <summary>
    /// Returns the index of the first free slot and marks it occupied. When every slot is taken, it
    /// returns 0 and marks nothing, so slot 0 can be handed out twice.
    /// </summary>
    public int SearchPosID()
    {
        int id = 0;

        for(int i=0; i<positions.Length; i++)
        {
            if(!positions[i].IsOccupied)
            {
                id = i;
                positions[i].OccupiedSlot(true);
                break;
            }
        }

        return id;
    }

    public PosWorksUI SearchPosID(int id)
    {
        return positions[id];
    }

    public void OpenPos()
    {
        for(int i=0; i<positions.Length; i++)
        {
           positions[i].OccupiedSlot(false);
        }
    }
}
