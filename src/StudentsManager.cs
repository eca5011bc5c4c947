using UnityEngine;

/// <summary>
/// The child student list is rebuilt every frame, so it always reflects the current children,
/// inactive ones included.
/// </summary>
public class StudentsManager : MonoBehaviour
{
    public StudentBehavior[] qtyStudents;

    private void Awake()
    {
    }

    private void Update()
    {
        qtyStudents = GetComponentsInChildren<StudentBehavior>(true);
    }
}
