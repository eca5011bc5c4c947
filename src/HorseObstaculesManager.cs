/*
 * Spawns obstacles as children of this object, one per StartSpawn call, and counts them as they
 * are passed. Each call parses an ID and an x distance, picks a prefab from the normal list or,
 * when the level-1 custom list is non-empty, a random prefab from the custom list for that ID,
 * then places it, gives it a speed and subscribes to its passed event. Spawned obstacles are kept
 * in a list in spawn order, with the latest one kept apart. Each pass raises PassObstacule, and
 * reaching the amount given to the latest StartSpawn raises PassedAllObstacules. StopAllObstacules
 * freezes them and resets the pass count, and DestroyAllObstacules removes them after a delay and
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
public class HorseObstaculesManager : MonoBehaviour
{
    public System.Action PassedAllObstacules;
    public System.Action PassObstacule;
    public System.Action<int []> SpawnFinish;
    private List<HorseObstaculeController> myObstacules;
    [Space]
    [Tooltip("Normal Obstacles")]
    [SerializeField] GameObject[] obstaculesPrefabs = null;
    [Space]
    [Tooltip("Multiple custom obstacles")]
    [SerializeField] GameObject[] obstaclesLv1CustomPrefabs = null;
    [SerializeField] GameObject[] obstaclesLv2CustomPrefabs = null;
    [SerializeField] GameObject[] obstaclesLv3CustomPrefabs = null;
    [SerializeField] GameObject[] obstaclesLv4CustomPrefabs = null;
    int amountOfPassedObstacules = 0;
    int numberOfObstacules = 0;
    private int obstacleCount;
    private HorseObstaculeController lastObstacle;
    [Space]
    [Tooltip("Custom spawn points")]
    [SerializeField] Vector3[] customObstacleSpawnPoint = null;
    private void Awake()
    {
        myObstacules = new List<HorseObstaculeController>();
    }
    /// <param name="obstaculeInfo">
    /// 0  -----> ID
    /// 1 -----> Distancia a instanciar
    /// </param>
    public void StartSpawn(int amountOfObstacules, float speedToReach, RunnerGameManager.TypeOfRunner typeOfRunner, string[] obstaculeInfo)
    {
        switch (typeOfRunner)
        {
            case RunnerGameManager.TypeOfRunner.Chapter1Horse:
                int currentGradeLv = Level1Manager.playerLevel;
                break;
            case RunnerGameManager.TypeOfRunner.Chapter3Pursuit:
                break;
            case RunnerGameManager.TypeOfRunner.JeannetRunner:
                break;
        }
        int id = int.Parse(obstaculeInfo[0]);
        float distance = float.Parse(obstaculeInfo[1]);
        GameObject currentObstacle = null;
        // Whether the level-1 custom list is empty decides the mode for every ID, not only for ID
        // 1.
        if (obstaclesLv1CustomPrefabs.Length == 0)
        {
            currentObstacle = Instantiate(obstaculesPrefabs[id - 1], transform);
            
        }
        else
        {
            int prefabNumber = 0;
            switch (id)
            {
                case 1:
                    prefabNumber = UnityEngine.Random.Range(0, obstaclesLv1CustomPrefabs.Length);
                    currentObstacle = Instantiate(obstaclesLv1CustomPrefabs[prefabNumber], transform);
                    break;
                case 2:

                    // An ID 2 with no level-2 custom prefabs returns before anything is spawned,
                    // so no list entry, count or subscription changes.
                    if(obstaclesLv2CustomPrefabs.Length == 0)
                    {
                        return;
                    }
                    prefabNumber = UnityEngine.Random.Range(0, obstaclesLv2CustomPrefabs.Length);
                    currentObstacle = Instantiate(obstaclesLv2CustomPrefabs[prefabNumber], transform);
                    break;
                case 3:
                    prefabNumber = UnityEngine.Random.Range(0, obstaclesLv3CustomPrefabs.Length);
                    currentObstacle = Instantiate(obstaclesLv3CustomPrefabs[prefabNumber], transform);
                    break;
                case 4:
                    prefabNumber = UnityEngine.Random.Range(0, obstaclesLv4CustomPrefabs.Length);
                    currentObstacle = Instantiate(obstaclesLv4CustomPrefabs[prefabNumber], transform);
                    break;

            }
        }

        // With no custom spawn points, y is 0 and z becomes 0 through the Vector2 to Vector3
        // conversion. With points, the array is read at id - 1. Example: ID 3 at distance 12 gives
        // (12, points[2].y, points[2].z).
        if(customObstacleSpawnPoint.Length < 1)
        {
            currentObstacle.transform.localPosition = new Vector2(distance, 0);
        }
        else
        {
            currentObstacle.transform.localPosition = new Vector3(distance, customObstacleSpawnPoint[id - 1].y, customObstacleSpawnPoint[id - 1].z);
        }


        currentObstacle.GetComponent<HorseObstaculeController>().speed = speedToReach;
        currentObstacle.GetComponent<HorseObstaculeController>().ObstaculePassed += OnObstaculePassed;

        myObstacules.Add(currentObstacle.GetComponent<HorseObstaculeController>());
        // Overwritten on each spawn, so the pass check in OnObstaculePassed compares against the
        // amount given to the latest call.
        numberOfObstacules = amountOfObstacules;
        obstacleCount++;
        // obstacleCount grows with each spawn and is reset when DestroyAll clears the
        // list, so it stays in step with the list.
        lastObstacle = myObstacules[obstacleCount - 1];

        print(string.Format("El ultimo es {0} y esta a {1} de distancia", lastObstacle.name, Vector2.Distance(transform.position, lastObstacle.transform.position)));
    }
    /// <summary>
    /// The index is the zero-based spawn order in the list, not an obstacle ID.
    /// </summary>
    public HorseObstaculeController GetCustomObstacle(int id)
    {
        return myObstacules[id];
    }

    public HorseObstaculeController GetLastCustomObstacle()
    {
        return lastObstacle;
    }
    public void StopAllObstacules()
    {
        // Resetting here means passes after a stop count from zero again.
        amountOfPassedObstacules = 0;
        for (int i = 0; i < myObstacules.Count; i++)
        {
            if (myObstacules[i])
            {
                myObstacules[i].speed = 0;
            }
        }
    }
    public void DestroyAllObstacules(float timeToDestroy = 0)
    {
        // Invoke runs DestroyAll after the delay in scaled time, so a Time.timeScale of 0 holds it
        // back.
        Invoke("DestroyAll", timeToDestroy);
    }
    void DestroyAll()
    {
        for (int i = 0; i < myObstacules.Count; i++)
        {
            // Unity's null check skips obstacles that were already destroyed elsewhere.
            if (myObstacules[i])
            {
                Destroy(myObstacules[i].gameObject);
            }
        }
        myObstacules.Clear();
        // Reset together with the list, so lastObstacle indexing in StartSpawn keeps matching the
        // list.
        obstacleCount = 0;
    }
    
    void OnObstaculePassed(HorseObstaculeController passedObstacule)
    {
        // Unsubscribing makes each obstacle count once, even if it raises its event again.
        passedObstacule.ObstaculePassed -= OnObstaculePassed;
        PassObstacule?.Invoke();
        amountOfPassedObstacules++;
        // Equality is used, so with 3 obstacles only the third pass raises PassedAllObstacules,
        // and a fourth pass without a reset raises nothing.
        if (amountOfPassedObstacules == numberOfObstacules)
        {
            PassedAllObstacules?.Invoke();
        }
    }
}
