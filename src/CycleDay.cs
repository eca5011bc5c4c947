/*
 * Pairs a time value with the works assigned to it, both set in the inspector and exposed
 * read-only.
 */
using UnityEngine;

[System.Serializable]
public class CycleDay
{
    [SerializeField] private int time;
    [SerializeField] private Work_Convent[] works;
    public Work_Convent[] Works {get{return works;}}
    public int Time {get{return time;}}
}
