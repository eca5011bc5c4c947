using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Controles all citizens in the game using a pool system
/// </summary>
public class CitizenPoolController : MonoBehaviour
{
	public Action<int> Score;
    [SerializeField]
    private Transform layersContainer;

    [SerializeField]
    private CitizenType[] layers;

    [Space]
    [Header("SPAWN POINTS")]
	[SerializeField]
	private Transform spawnPointsContainer;
    
	
	[Space]
    [Header("PEOPLE AMOUNT PER DAY")]
	[SerializeField]
	private DaySettings[] daySettings;

	public int Days { get => daySettings.Length; }
	
	
    /// <summary>
    /// Pooled citizens keyed by type, plus the setups placed today so they can be returned along
    /// with their spawn points.
    /// </summary>
    private PoolSystem.Pool<CitizenType> pool;
    private readonly PoolSystem.ObjectSettings<CitizenType> Settings = new PoolSystem.ObjectSettings<CitizenType>();
    private readonly List<int> ObjectsToRemoveByIndex = new List<int>();
    private readonly List<Tuple<CitizenType, GameObject, Vector3>> CitizenSetup = new List<Tuple<CitizenType, GameObject, Vector3>>();
    private readonly Helper.Shuffle Shuffle = new Helper.Shuffle();
    /// <summary>
    /// Shuffled free spawn points; a point is taken when a citizen is placed and queued again when
    /// that citizen is unloaded.
    /// </summary>
    private Queue<Vector3> spawnPoints = new Queue<Vector3>();


    /// <summary>
    /// Creates the pools
    /// </summary>
    public void Init()
    {
        pool = new PoolSystem.Pool<CitizenType>(layers, layersContainer);
        // Children only, in random order, so each new run uses a different layout.
        spawnPoints = new Queue<Vector3>(Shuffle.Generate<Transform>(spawnPointsContainer.GetComponentsInChildrenIgnoringParent<Transform>())
			.Select(t => t.position));
	}

	/// <summary>
	/// Cleans all the information stored
	/// </summary>
	public void DeInit()
    {
		Score = null;
		CitizenSetup.Clear();
		spawnPoints.Clear();
    }

    /// <summary>
    /// Loads a citizen to the game world
    /// </summary>
    /// <param name="citizen">The citizen to load</param>
    /// <param name="position">Where to place the citizen</param>
    /// <returns>The instance of the load citizen</returns>
    public GameObject Citizen(CitizenType citizen, Vector3 position)
    {
        Settings.Key = citizen;
        GameObject citizenInstance;
        // A null from the pool means none was available; the caller gets null and nothing is
        // moved.
        if ((citizenInstance = pool.Load(Settings)) != null)
        {
            if (citizenInstance.TryGetComponent(out NavMeshAgent agent))
            {
	            Warp(agent, position);
            }
            else
            {
                citizenInstance.transform.position = position;
            }

            return citizenInstance;
		}

		return null;
    }
    
    /// <summary>
    /// Spawn the daily people amount
    /// </summary>
    /// <param name="day">The day setting to use</param>
    /// <param name="container">Which should be the parent? if null, no parent is set </param>
    public void Citizens(int day, Transform container = null)
    {
		//Check if there is no setting for that day
		if (day >= daySettings.Length)
			return;
		
		//Spawn citizen from day setting
		for (int i = 0; i < daySettings[day].citizens.Length; i++)
		{
			if(spawnPoints.Count == 0)
				return;
			
			Vector3 position = spawnPoints.Dequeue();
			
			Settings.Key = daySettings[day].citizens[i];
			Settings.Position = position;

			// Parent is kept in the shared Settings, so a container passed once stays set for
			// later calls that pass null.
			if (container != null)
				Settings.Parent = container;

			GameObject citizenInstance;
            if ((citizenInstance = pool.Load(Settings)) != null)
            {
	            if (citizenInstance.TryGetComponent(out NavMeshAgent agent))
	            {
		            Warp(agent, position);
	            }
	            else
	            {
		            citizenInstance.transform.position = position;
	            }
	            
	            // Only citizens placed here are recorded; Citizen() placements are never cleaned
	            // up or scored through this list.
	            CitizenSetup.Add(Tuple.Create(Settings.Key, citizenInstance, position));
            }
		}
	}

	/// <summary>
	/// Enables the agent before warping because a disabled NavMeshAgent cannot be warped.
	/// </summary>
	private void Warp(NavMeshAgent agent, Vector3 position)
	{
		agent.enabled = true;
		// Tries the warp once; a point that is not on the NavMesh is placed directly instead.
		if (!agent.Warp(position))
			agent.transform.position = position;
	}

	/// <summary>
	/// Removes all the citizens without a follower
	/// </summary>
	public void CleanBordeaux()
	{
		//Remove all the people
		for (int i = 0; i < CitizenSetup.Count; i++)
		{
			pool.UnLoad(CitizenSetup[i].Item1, CitizenSetup[i].Item2);
			// The spawn point goes back to the queue so the next day can use it.
			spawnPoints.Enqueue(CitizenSetup[i].Item3);
		}
		
		//Clear the setup to be used for another day
		CitizenSetup.Clear();
	}

	/// <summary>
	/// Removes a follower from the active pool
	/// </summary>
	/// <param name="citizen">The citizen to looked for in the list</param>
	/// <param name="follower">The follower to removed in the list, also used as a condition to removed it</param>
	public void UnloadFollower(CitizenType citizen, GameObject follower)
	{
		//Removing and collecting the setup index for later usage 
		for (int i = 0; i < CitizenSetup.Count; i++)
		{
			if (CitizenSetup[i].Item2 == follower)
			{
				ObjectsToRemoveByIndex.Add(i);
				spawnPoints.Enqueue(CitizenSetup[i].Item3);
			}
		}
		
		//Now remove the person from the pool
		pool.UnLoad(citizen, follower);
		
		//Final removeal of the setup
		for (int i = 0; i < ObjectsToRemoveByIndex.Count; i++)
			CitizenSetup.RemoveAt(ObjectsToRemoveByIndex[i]);
		
		ObjectsToRemoveByIndex.Clear();

		// Each call adds 10 points, even if the follower was not in the setup list.
		Score?.Invoke(ConstantsChapter4.GENERAL_SCORE);
	}
}
