/*
 * Runs a timed care task on the player. StartWork waits through a DelayCall of 3, then sets the
 * work type and picks a duration, UI icon and animation kind from the citizen type before raising
 * WorkStart. Update then advances progress by frame time, reporting WorkUpdate and the progress
 * bar. Once progress reaches the duration, CompleteWork resets everything and raises WorkComplete.
 * SetInfo must run first, since it supplies the components used here.
 */
using Helper.CooperativeThreading;
using UnityEngine;
using UnityEngine.Events;

public class Player_Works_Chapter4 : MonoBehaviour
{
	public UnityAction WorkStart;
	public UnityAction<float, float> WorkUpdate;
	public UnityAction WorkComplete;

	[Header("Timer settings")]
	[SerializeField]
    private float orphanCareTime = 3f;
	[SerializeField]
	private float homelessCareTime = 3f;
	[SerializeField]
	private float sickCareTime = 3f;


	[SerializeField]
	private GameObject basket;

    private MyCharacterController myCharacter;

    private PlayerAgentMovement playerM;

    private PlayerData playerData;

	private PlayerComponents playerComponents;

    private CitizenType currentWork = CitizenType.None;
	private enum WorkAnimation 
	{
		Medicine,
		Feed
	}
	private WorkAnimation workAnimation;

	private float workProgress;
	private float workMax;

	private readonly DelayCall DelayedCall = new DelayCall();


	private void Awake()
	{
		SetBasket(false);
	}


	private void Update()
	{
		// A duration of zero or a type of None stops the ticking, so nothing advances between
		// completion and the next delayed start.
		if (workMax > 0 && currentWork != CitizenType.None)
		{
			// With a duration of 3 and frames of 0.5, progress reaches 3.0 after six frames and
			// completion happens on the seventh. Progress can overshoot, for example 2.9 plus 0.5
			// gives 3.4.
			if (workProgress < workMax)
			{
				workProgress += Time.deltaTime;
				WorkUpdate?.Invoke(workProgress, workMax);
			}
			else
				CompleteWork();

			playerComponents.playerUISignals.UpdateProgressBar(workProgress, workMax);
		}
	}


    public void SetInfo(PlayerController playerInfo)
    {
		playerComponents = playerInfo.GetPlayersComponents();

        playerData = playerInfo.GetPlayerData();

        playerM = playerComponents.playerAgentMovement;
        myCharacter = GetComponentInChildren<MyCharacterController>();
        myCharacter.AnimationComplete += OnCompleteAnimation;
    }

    public void StartWork(CitizenType workToDo)
    {
		// All work state is set inside the delayed callback, so Update stays idle until the delay
		// elapses. For None, the duration stays as it was and no animation plays.
		DelayedCall.Start(3, () =>
		{
			SpriteFinder finder = new SpriteFinder();

			currentWork = workToDo;

			switch (currentWork)
			{
				case CitizenType.Homeless:
					workMax = homelessCareTime;
					playerComponents.playerUISignals.SetUiSignal(true, finder.GetFromAtlas(4, "UICap4-Atlas_New", "Icon_Homeless"));
					workAnimation = WorkAnimation.Feed;
					break;
				case CitizenType.Orphan:
					workMax = orphanCareTime;
					playerComponents.playerUISignals.SetUiSignal(true, finder.GetFromAtlas(4, "UICap4-Atlas_New", "Icon_Orphans"));
					workAnimation = WorkAnimation.Feed;
					break;
				case CitizenType.Sick:
					workMax = sickCareTime;
					playerComponents.playerUISignals.SetUiSignal(true, finder.GetFromAtlas(4, "UICap4-Atlas_New", "Icon_Nurse"));
					workAnimation = WorkAnimation.Medicine;
					break;
				case CitizenType.None:
					break;

			}

			PlayAnimation();

			WorkStart?.Invoke();
		}, this);
    }

	public void SetBasket(bool enabled)
	{
		if (!basket)
		{
			// If no basket is assigned, an error is logged and nothing is toggled.
			Debug.LogError("No se ha colocado la canasta!");
			return;
		}

		basket.SetActive(enabled);
	}

	private void CompleteWork()
	{
		playerComponents.playerAnimator.DesactiveAnimations();
		
		// Zeroing the duration is what stops Update from ticking again.
		workProgress = 0f;
		workMax = 0f;

		playerComponents.playerUISignals.UpdateProgressBar(workProgress, workMax);
		playerComponents.playerUISignals.SetUiSignal(false, null);

		WorkComplete?.Invoke();

		currentWork = CitizenType.None;
	}

	/// <summary>
	/// Each recognised animation name returns without acting.
	/// </summary>
	private void OnCompleteAnimation(string animation)
	{
		if(animation == "Gather")
		{
			return;
		}
		else if (animation == "CompleteWork")
		{
			return;
		}
		else if(animation == "Deliver")
		{
			
			return; 
		}
	}

    /// <summary>
    /// Reproduce la animacion respectiva al tipo de persona que recogera
    /// </summary>
    private void PlayAnimation()
	{
		if (currentWork == CitizenType.None)
			return;

		playerComponents.playerAnimator.ChangeAnimation(workAnimation, false, true);
	}
}
