/*
 * Groups four CycleDay entries, for morning, midday, sunset and night, which are set in the
 * inspector and exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class Day
{
[SerializeField] private CycleDay morning;
[SerializeField] private CycleDay midday;
[SerializeField] private CycleDay sunset;
[SerializeField] private CycleDay night;

public CycleDay Morning{get{return morning;}}
public CycleDay Midday{get{return midday;}}
public CycleDay Sunset{get{return sunset;}}
public CycleDay Night{get{return night;}}
}
