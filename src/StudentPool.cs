/*
 * Spawns pooled students and places each one at a spot chosen by its state. LoadStudent takes 30
 * objects from the pool, moves and warps each student to the matching enrollment or unenrollment
 * point and restarts its day. It records every object so that UnloadStudent can return them all to
 * the pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Helper;

public class StudentPool : MonoBehaviour
{
    PoolSystem.Pool<StudentPoolType> pool;

    [SerializeField]
    StudentPoolType[] studentType;
    [SerializeField]
    Transform parent;

    private readonly PoolSystem.ObjectSettings<StudentPoolType> setup = new PoolSystem.ObjectSettings<StudentPoolType>();
    [SerializeField]
    private List<GameObject> pooledGameobjects = new List<GameObject>();
    private readonly Shuffle shuffle = new Shuffle();

    [SerializeField] Transform[] unenrollement;
    [SerializeField] Transform[] enrollement;

    Queue<UnityEngine.Vector3> spawnPoints = new Queue<Vector3>();

    private void Awake()
    {
        // Builds the pool from the configured types under parent, then queues the positions of
        // parent's children, excluding parent itself, in shuffled order.
        pool = new PoolSystem.Pool<StudentPoolType>(studentType, parent);

        spawnPoints = new Queue<Vector3>(
            shuffle
                .Generate<Transform>(parent.GetComponentsInChildrenIgnoringParent<Transform>())
                .Select(t => t.position)
                .ToArray());
    }

    /// <summary>
    /// Each call loads 30 objects. unenrollement and enrollement need at least 30 entries, since
    /// index i picks the spot for the i-th loaded object; Students and Mentors share the
    /// enrollement points.
    /// </summary>
    public void LoadStudent()
    {
        setup.Key = StudentPoolType.AllTypes;
        for(int i = 0; i < 30; i++)
        {
            GameObject student = pool.Load(setup);
            if(student.TryGetComponent(out StudentBehavior behavior))
            {
                switch (behavior.CurrentStudentState)
                {
                    case StudentState.NotRecluted:
                        student.transform.position = unenrollement[i].position;
                        // The NavMeshAgent is warped as well as the transform being moved, because
                        // a moved transform alone is pulled back by the agent. Students and Mentors
                        // are warped the same way.
                        behavior.NavMesh.Warp(unenrollement[i].position);
                        behavior.DayRestart();
                        break;
                    case StudentState.Student:
                        student.transform.position = enrollement[i].position;
                        behavior.NavMesh.Warp(enrollement[i].position);
                        behavior.DayRestart();
                        break;
                    case StudentState.Mentor:
                        student.transform.position = enrollement[i].position;
                        behavior.NavMesh.Warp(enrollement[i].position);
                        behavior.DayRestart();
                        break;
                    default:
                        break;
                }

                
            }    
            
            // Objects are recorded even when they have no StudentBehavior, so they are unloaded
            // too.
            pooledGameobjects.Add(student);
        }
    }

    /// <summary>
    /// Returns every recorded object to the pool under the AllTypes key.
    /// </summary>
    public void UnloadStudent()
    {
        for(int i = 0; i < pooledGameobjects.Count; i++)
        
                pool.UnLoad(StudentPoolType.AllTypes, pooledGameobjects[i]);
    }
}
