/*
 * Holds a teacher's class XP, banked experience, level threshold and increment.
 */
using UnityEngine;

[System.Serializable]
public class ExperienceManagement
{
    public int currentXp;
    public int baseExperience;
    public int experienceLeft;
    public float incrementExperience;
}
