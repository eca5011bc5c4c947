/*
 * Switches the interaction on or off for the work spots found under this object, either all at
 * once or by item or work type. SetDay chooses which spots are active from a day number, and
 * tutorials use the lookups to highlight single spots.
 */
using UnityEngine;


public class ManagerWorksLocations : MonoBehaviour
{
    Works_Interactable[] locations; 
   
    private void Awake() {
         // Uses the default GetComponentsInChildren, so only children that are active during Awake
         // are collected.
         locations = GetComponentsInChildren<Works_Interactable>();
    }
    
    public void SetDay(int currentDay)
    {
        print("Entro el día "+currentDay);

        // The three ranges do not overlap, so exactly one branch runs. For example, day 4 falls in
        // the second range and enables the collect and wash spots.
        if(currentDay<3)
        {
            DesctivateAll();
            ActivateForTypeWork(Works_Convent_Type.Collect);
        }
        if(currentDay >=3 && currentDay <5)
        {
            DesctivateAll();
            ActivateForTypeWork(Works_Convent_Type.Collect);
            ActivateForTypeWork(Works_Convent_Type.Wash);
        }
        if(currentDay >=5)
        {
            DesctivateAll();
            ActivateAll();
        }

    }

    public void ActivateAll()
    {
        for(int i=0; i<locations.Length; i++)
        {
            locations[i].ActivateInteraction(true);
        }
    }
    public void DesctivateAll()
    {
        for(int i=0; i<locations.Length; i++)
        {
            locations[i].ActivateInteraction(false);
        }
    }

    /// <summary>
    /// Returns the last spot whose item matches, because the loop does not stop at the first match,
    /// or null if none matches.
    /// </summary>
    public Works_Interactable GetCustomWorkLocation(ItemsType item)
    {
         Works_Interactable currentLocaiton =null;

        for(int i =0; i<locations.Length;i++)
        {
            if(locations[i].Item  == item)
            {
                currentLocaiton = locations[i];
            }
        }

        return currentLocaiton;
    }

    public Works_Interactable GetCustomWorkLocation(Works_Convent_Type item)
    {
        Works_Interactable currentLocaiton =null;

        for(int i =0; i<locations.Length;i++)
        {
            if(locations[i].TypeWork  == item)
            {
                currentLocaiton = locations[i];
            }
        }

        return currentLocaiton;
    }


    /// <summary>
    /// Turns on the matching spots but leaves all others as they were, so callers call
    /// DesctivateAll first when only these should be active.
    /// </summary>
    public void ActivateForItem(ItemsType item)
    {
         for(int i =0; i<locations.Length;i++)
         {
             if(locations[i].Item  == item)
             {
                locations[i].ActivateInteraction(true);
             }
         }
    }

    public void ActivateForTypeWork(Works_Convent_Type work)
    {
        for(int i =0; i<locations.Length;i++)
         {
             if(locations[i].TypeWork  == work)
             {
                locations[i].ActivateInteraction(true);
             }
         }
    }

}
