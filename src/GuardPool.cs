using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

/// <summary>
/// Spawns guards from Guard data, wires their events, and keeps the ordered list of active guards
/// that sets icon offsets.
/// </summary>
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

	private List<GuardBase> activatedGuards;

	private void Awake()
	{
		activatedGuards = new List<GuardBase>();
	}

	public void StartPool(int guardsAmount, GameObject depthM, Guard[] guardsToSet)
	{
		// From level 5 up no guards are spawned, and guards keeps its serialized value.
		if (Level1Manager.playerLevel >= 5)
		{
			return;
		}
		// guardsToSet must hold at least guardsAmount entries.
		guards = new GameObject[guardsAmount];
		for (int i = 0; i < guards.Length; i++)
		{
			guards[i] = UnityEngine.Object.Instantiate(guardPrefab, base.transform);
			guards[i].GetComponent<NavMeshAgent>().Warp(guardsToSet[i].posToSpawn);
			guards[i].transform.position = guardsToSet[i].posToSpawn;
			// Any type other than "Moving" becomes a StaticGuard.
			if (guardsToSet[i].typeOfGuard == "Moving")
			{
				guards[i].AddComponent<MovementGuard>();
			}
			else
			{
				guards[i].AddComponent<StaticGuard>();
			}
			GuardBase component = guards[i].GetComponent<GuardBase>();
			component.player = player;
			GameObject gameObject = null;
			// skin starts at 1 into characterPrefab. Skin 7 reuses the first prefab.
			if (guardsToSet[i].skin != 7)
			{
				gameObject = UnityEngine.Object.Instantiate(characterPrefab[guardsToSet[i].skin - 1], guards[i].transform);
			}
			else
			{
				gameObject = UnityEngine.Object.Instantiate(characterPrefab[0], guards[i].transform);
			}
			gameObject.transform.localPosition = new Vector3(0f, 1.8f, 0f);
			if ((bool)gameObject.GetComponent<BlinkController>())
			{
				gameObject.GetComponent<BlinkController>().EnabledDisable(enable: true);
			}
			component.positionOneMove = guardsToSet[i].posOneToMove;
			component.positionTwoMove = guardsToSet[i].posTwoToMove;
			component.walkSpeed = guardsToSet[i].walkSpeed;
			component.timeToRotateOne = guardsToSet[i].rotateTimeOne;
			component.timeToRotateTwo = guardsToSet[i].rotateTimeTwo;
			component.distanceToDiscover = guardsToSet[i].visonRange;
			component.PlayerBeenSee = (System.Action)Delegate.Combine(component.PlayerBeenSee, new System.Action(OnPlayerBeenSee));
			component.ActivateGuard = (UnityAction<bool, GuardBase>)Delegate.Combine(component.ActivateGuard, new UnityAction<bool, GuardBase>(OnActivateGuard));
			// Runs after the character is parented, because Initialized looks up the Animator in
			// children.
			component.Initialized(depthM, guardsToSet[i].skin, guardsToSet[i].work);
		}
		// Level 1 needs at least three guards. The third guard's first activation shows the
		// tutorial symbol.
		if (Level1Manager.playerLevel == 1)
		{
			GuardBase guardBase = guards[2].GetComponent<GuardBase>();
			guardBase.TutorialTime = (UnityAction)Delegate.Combine(guardBase.TutorialTime, new UnityAction(OnTutorialTime));
		}
	}

	private void OnTutorialTime()
	{
		GuardBase component = guards[2].GetComponent<GuardBase>();
		// Unsubscribes so the tutorial symbol fires only once.
		component.TutorialTime = (UnityAction)Delegate.Remove(component.TutorialTime, new UnityAction(OnTutorialTime));
		if (TutorialStealthSymbol != null)
		{
			TutorialStealthSymbol();
		}
	}

	private void OnActivateGuard(bool active, GuardBase currentGuard)
	{
		if (active)
		{
			// Adds the guard only if it is not already listed, then renumbers every icon so the
			// offsets follow list order.
			bool flag = false;
			for (int i = 0; i < activatedGuards.Count; i++)
			{
				if (activatedGuards[i] == currentGuard)
				{
					flag = false;
					break;
				}
				flag = true;
			}
			if (activatedGuards.Count == 0 || flag)
			{
				activatedGuards.Add(currentGuard);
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
		for (int i = 0; i < guards.Length; i++)
		{
			// Every guard is restored, including ones never activated.
			guards[i].GetComponent<GuardBase>().Restore();
		}
	}
}
