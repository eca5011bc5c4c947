/*
 * Spawns the guards for a level from a Guard description array and wires each guard's events back
 * to the pool. The pool keeps a list of active guards whose order sets each guard's proximity icon
 * height. When any guard spots the player, it forwards PlayerBeenSee and calls Restore on every
 * guard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class GuardPool : MonoBehaviour
{
	public UnityAction TutorialStealthSymbol;

	public System.Action PlayerBeenSee;

	[SerializeField]
	private GameObject[] guards;

	[SerializeField]
	private GameObject guardPrefab;

	[SerializeField]
	private GameObject player;

	[SerializeField]
	private GameObject[] characterPrefab;

	/// <summary>
	/// Ordered, without duplicates; a guard's index becomes its icon slot.
	/// </summary>
	private List<GuardBase> activatedGuards;

	private void Awake()
	{
		activatedGuards = new List<GuardBase>();
	}

	/// <summary>
	/// Spawns nothing when playerLevel is 5 or more. guardsToSet needs at least guardsAmount
	/// entries, and level 1 needs at least three guards because guards[2] is used.
	/// </summary>
	public void StartPool(int guardsAmount, GameObject depthM, Guard[] guardsToSet)
	{
		if (Level1Manager.playerLevel >= 5)
		{
			return;
		}
		guards = new GameObject[guardsAmount];
		for (int i = 0; i < guards.Length; i++)
		{
			guards[i] = UnityEngine.Object.Instantiate(guardPrefab, base.transform);
			// Warping the NavMeshAgent as well as setting the position keeps the agent from
			// pulling the guard back.
			guards[i].GetComponent<NavMeshAgent>().Warp(guardsToSet[i].posToSpawn);
			guards[i].transform.position = guardsToSet[i].posToSpawn;
			if (guardsToSet[i].typeOfGuard == "Moving")
			{
				guards[i].AddComponent<MovementGuard>();
			}
			else
			{
				guards[i].AddComponent<StaticGuard>();
			}
			GuardBase guard = guards[i].GetComponent<GuardBase>();
			guard.player = player;
			GameObject model = null;
			// Skin 7 reuses the first model (skin 1), matching GuardBase.Initialized's icon
			// choice.
			if (guardsToSet[i].skin != 7)
			{
				model = UnityEngine.Object.Instantiate(characterPrefab[guardsToSet[i].skin - 1], guards[i].transform);
			}
			else
			{
				model = UnityEngine.Object.Instantiate(characterPrefab[0], guards[i].transform);
			}
			model.transform.localPosition = new Vector3(0f, 1.8f, 0f);
			if (model.GetComponent<BlinkController>())
			{
				model.GetComponent<BlinkController>().EnabledDisable(enable: true);
			}
			guard.positionOneMove = guardsToSet[i].posOneToMove;
			guard.positionTwoMove = guardsToSet[i].posTwoToMove;
			guard.walkSpeed = guardsToSet[i].walkSpeed;
			guard.timeToRotateOne = guardsToSet[i].rotateTimeOne;
			guard.timeToRotateTwo = guardsToSet[i].rotateTimeTwo;
			guard.distanceToDiscover = guardsToSet[i].visonRange;
			guard.PlayerBeenSee = (System.Action)Delegate.Combine(guard.PlayerBeenSee, new System.Action(OnPlayerBeenSee));
			guard.ActivateGuard = (UnityAction<bool, GuardBase>)Delegate.Combine(guard.ActivateGuard, new UnityAction<bool, GuardBase>(OnActivateGuard));
			// Called last, after player and the event handlers are set.
			guard.Initialized(depthM, guardsToSet[i].skin, guardsToSet[i].work);
		}
		if (Level1Manager.playerLevel == 1)
		{
			GuardBase guardBase = guards[2].GetComponent<GuardBase>();
			guardBase.TutorialTime = (UnityAction)Delegate.Combine(guardBase.TutorialTime, new UnityAction(OnTutorialTime));
		}
	}

	/// <summary>
	/// Unsubscribes itself, so the tutorial symbol fires only on the first activation.
	/// </summary>
	private void OnTutorialTime()
	{
		GuardBase guard = guards[2].GetComponent<GuardBase>();
		guard.TutorialTime = (UnityAction)Delegate.Remove(guard.TutorialTime, new UnityAction(OnTutorialTime));
		if (TutorialStealthSymbol != null)
		{
			TutorialStealthSymbol();
		}
	}

	private void OnActivateGuard(bool active, GuardBase currentGuard)
	{
		if (active)
		{
			// Becomes true only when the whole list is walked without a match, so a guard is added
			// at most once.
			bool notListed = false;
			for (int i = 0; i < activatedGuards.Count; i++)
			{
				if (activatedGuards[i] == currentGuard)
				{
					notListed = false;
					break;
				}
				notListed = true;
			}
			if (activatedGuards.Count == 0 || notListed)
			{
				activatedGuards.Add(currentGuard);
				// Renumbers every icon after an add; removals leave the remaining slots unchanged.
				for (int j = 0; j < activatedGuards.Count; j++)
				{
					activatedGuards[j].SetProximityicon(j);
				}
			}
			return;
		}
		for (int k = 0; k < activatedGuards.Count; k++)
		{
			if (activatedGuards[k] == currentGuard)
			{
				activatedGuards.Remove(currentGuard);
				break;
			}
		}
	}

	public void ResumeAllGuards()
	{
	}

	private void OnPlayerBeenSee()
	{
		if (PlayerBeenSee != null)
		{
			PlayerBeenSee();
		}
		// Every spawned guard is reset, not just the one that saw the player.
		for (int i = 0; i < guards.Length; i++)
		{
			guards[i].GetComponent<GuardBase>().Restore();
		}
	}
}
