/*
 * Marks a procession button with its region, required student count and activation flag.
 */
using UnityEngine;

public class ProcessionType : MonoBehaviour
{
    public ProcessionRegionType region;
    public int studentsRequired;
    public bool activated;
}
