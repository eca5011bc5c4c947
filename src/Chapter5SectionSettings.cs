/*
 * Inspector-editable section settings: a student amount from 1 to 100, a final cinematic and a
 * dress.
 */
using UnityEngine;

[System.Serializable]
public class Chapter5SectionSettings
{
    [Header("Section Configuration")]
    [Range(1, 100)] public int currentStudentAmountToAdvance;
    public Chapter5FinalCinematic finalCinematicToLoad;
    public Chapter5Dresses currentDress;
}
