/*
 * Serializable pairing of a student ID, a needed quantity and a StudentState.
 */
using UnityEngine;

[System.Serializable]
public class StudentSettings
{
    public int studentID;
    public int studentQuantityNeed;
    public StudentState student;
}
