/*
 * Holds a single StudentState value for a student.
 */
using UnityEngine;

public class StudentConfig
{
    public StudentState studentState;

    public StudentConfig()
    {
        studentState = CurrentState();
    }

    private StudentState CurrentState() 
    {
        return studentState;
    }
}
