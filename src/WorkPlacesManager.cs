/*
 * Gathers the WorkPlace components under this object once and applies bulk operations to them. It
 * passes the player along, sets or clears every occupancy flag, toggles GameObjects by work type,
 * and picks one workplace by its position among those of a given type. Setting the occupancy flag
 * to true hides a workplace's interaction icon, because WorkPlace shows the icon only when nobody
 * is working there.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkPlacesManager : MonoBehaviour
{
    private WorkPlace[] workPlaces;
    private void Awake()
    {
        // GetComponentsInChildren skips inactive objects by default, so workplaces inactive at
        // Awake never enter the array and are ignored by every method here.
        workPlaces = GetComponentsInChildren<WorkPlace>();
    }

    public void Initialized(PlayerAgentMovement player)
    {
        for (int i = 0; i < workPlaces.Length; i++)
        {
            workPlaces[i].Initialized(player);
        }
    }

    public void EmptyAllWorkplaces()
    {
        for (int i = 0; i < workPlaces.Length; i++)
        {
            workPlaces[i].someoneIsWorkingHere = false;
        }
    }

    public void DisableAllWorkplaces()
    {
        for (int i = 0; i < workPlaces.Length; i++)
        {
            // Marks each workplace occupied, which suppresses its icon without deactivating it.
            workPlaces[i].someoneIsWorkingHere = true;
        }
    }

    public void SetActiveAllWorkplaces(bool enable, Works? regionToDisable = null)
    {
        // A given work type toggles only workplaces of that type; null toggles all of them.
        if (regionToDisable != null)
        {
            for (int i = 0; i < workPlaces.Length; i++)
            {
                if (workPlaces[i].workPlaceType == regionToDisable.Value)
                {
                    workPlaces[i].gameObject.SetActive(enable);
                }
            }
        }

        else
        {
            for (int i = 0; i < workPlaces.Length; i++)
            {
                workPlaces[i].gameObject.SetActive(enable);
            }
        }
    }

    /// <summary>
    /// The index counts only workplaces of workToSet, in hierarchy order. Example: with types
    /// [Harvest, Selling, Harvest], Harvest and 1 select the third workplace. That place is freed
    /// and activated, and the other Harvest places are marked occupied. An index out of range
    /// throws after the others are already marked.
    /// </summary>
    public void EnabledCustomWorkplaces(Works workToSet, int workPlaceToSet)
    {
        List<WorkPlace> works = new List<WorkPlace>();
        for (int i = 0; i < workPlaces.Length; i++)
        {
            if (workPlaces[i].workPlaceType == workToSet)
            {
                works.Add(workPlaces[i]);
            }
        }

        for (int i = 0; i < works.Count; i++)
        {
            works[i].someoneIsWorkingHere = true;
        }

        works[workPlaceToSet].someoneIsWorkingHere = false;
        works[workPlaceToSet].gameObject.SetActive(true);
    }

    public WorkPlace GetCustomWorkPlace(Works workToSet, int workPlaceToSet)
    {
        List<WorkPlace> works = new List<WorkPlace>();
        for (int i = 0; i < workPlaces.Length; i++)
        {
            if (workPlaces[i].workPlaceType == workToSet)
            {
                works.Add(workPlaces[i]);
            }
        }

        // Uses the same per-type indexing as EnabledCustomWorkplaces and throws when the index is
        // out of range.
        return works[workPlaceToSet];
    }

    public void SetWorkplacesUis()
    {
        for (int i = 0; i < workPlaces.Length; i++)
        {
            workPlaces[i].OnIsNear(true);
        }
    }
}
