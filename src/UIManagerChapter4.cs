/*
 * Drives the chapter HUD through one static message channel. Init draws the starting state and
 * subscribes OnUpdate to the static Update delegate, and DeInit unsubscribes. Any code can then
 * invoke Update with an Action value and a DataWrapper whose Data entries OnUpdate casts by
 * position. The handlers fade canvas groups with LeanTween, set the plague slider, refuge fill
 * bars and per-type action counters, play score particles and sounds, pop the lord reward and
 * tween a global shader float for cinematics. Action counters keep their state only in their
 * done/total text.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SpriteParticleEmitter;
using Random = UnityEngine.Random;

public class UIManagerChapter4 : MonoBehaviour
{
	#region Actions
	/// <summary>
	/// Inside this class Action names this enum, which is why delegates elsewhere are written out
	/// as System.Action.
	/// </summary>
	public enum Action
	{
        SetPlagueBar,
        UpdatePlagueProgressBar,
		ScoreParticle,
		LordMultiplier,
		UpdateOrphanRefuge,
        UpdateHomelessRefuge,
        UpdateNursery,
		AssignActions,
		CompletedAction,
		ClearActions,
		SetActiveFrequentlyHideables,
		SetActiveUnfrequentlyHideables,
		SetActiveAll,
		CineIn,
		CineOut,
		ClockHand,
		ClockSetActive,
		SetActiveSection,
		TutorialCompleted
	}
	/// <summary>
	/// Static, so it outlives any one manager; Init and DeInit must be paired, since a second Init
	/// adds OnUpdate twice.
	/// </summary>
	public static Action<Action, DataWrapper> Update;
    #endregion
    #region Variables
    [Space, Header("Groups")]
	[SerializeField] private CanvasGroup frequentlyHideables;
	[SerializeField] private CanvasGroup unfrequentlyHideables;
	[Space, SerializeField] private bool autoAlternate;

    [Space, Header("Clock")]
	[SerializeField] private CanvasGroup ClockGroup;
	[SerializeField] private GameObject clockHand;

    [Space, Header("Plague")]
    [SerializeField] private Slider plagueLifeSlider;
    [SerializeField] private UIParticleRenderer halo;
    [SerializeField] private UIParticleRenderer death;


	[Space, Header("Actions [o-h-s]")]
	[SerializeField] private ActionContainer[] actionContainers;

	[Space, Header("Refuges")]
	[SerializeField] private Image orphansRefuge;
	[SerializeField] private Image homelessRefuge;
    [SerializeField] private Image nurseryRefuge;
	[Space, SerializeField] private Gradient state;

    [Space, Header("Lords")]
	[SerializeField] private CanvasGroup group;
	[SerializeField] private Image icon;
	[SerializeField] private Text multiplier;
	[SerializeField] private LeanTweenType pop;
    
    [Space, Header("Sections")]
	[SerializeField] private CanvasGroup clock;
	[SerializeField] private CanvasGroup life;
	[SerializeField] private CanvasGroup pause;
	[SerializeField] private CanvasGroup switcher;
	[SerializeField] private CanvasGroup sickTask;
	[SerializeField] private CanvasGroup orphanTask;
	[SerializeField] private CanvasGroup homelessTask;

	private readonly UIParticleModule ParticleModule = new UIParticleModule();

	public bool tutorialRalderel;
    #endregion
    /// <summary>
    /// Id of the running slider tween, kept so the next smooth update can cancel it before starting
    /// its own.
    /// </summary>
    private int? plagueTweenID;

	public void Init()
	{
		SetHUD();
		SetActions();
		SetRefuges();
        ParticleModule.Init(this, new[] {halo, death});
        Update += OnUpdate;
	}

    public void DeInit()
    {
        Update -= OnUpdate;
    }

    private void OnUpdate(Action action, DataWrapper data)
    {
        // Each case casts Data entries by index with no checks, so a wrong count or type throws
        // here. AssignActions, ClearActions and TutorialCompleted ignore data and accept null.
        switch (action)
        {
            case Action.SetPlagueBar:
                SetPlagueLife((int)data.Data[0], (int)data.Data[1]);
            break;

            case Action.UpdatePlagueProgressBar:
                PlagueIncomingDamageAndRecoveryVisualFeedback((int)data.Data[0], (bool)data.Data[1], (System.Action)data.Data[2]);
            break;

            case Action.UpdateOrphanRefuge:
                // A null wrapper passes 100, which Image.fillAmount clamps to a full bar.
                UpdateOrphanRefuge(data == null ? 100 : (float)data.Data[0]);
            break;

            case Action.UpdateHomelessRefuge:
                UpdateHomelessRefuge(data == null ? 100 : (float)data.Data[0]);
                break;

            case Action.UpdateNursery:
                UpdateNursery(data == null ? 100 : (float)data.Data[0]);
                break;

            case Action.ScoreParticle:
                ScoreParticle((int)data.Data[0]);
            break;

            case Action.LordMultiplier:
                LordMultiplier((int)data.Data[0], (Sprite)data.Data[1]);
            break;
            
            case Action.AssignActions:
                // Totals come from PlacesOutsideManager.Package rather than from data.
                Actions(PlacesOutsideManager.Package.actions);
            break;

            case Action.CompletedAction:
                ActionCompleted((FounderAction)data.Data[0]);
            break;
            
            case Action.ClearActions:
                SetActions();
            break;

            case Action.SetActiveFrequentlyHideables:
                SetActiveFrequentlyHideables((bool)data.Data[0]);
            break;

            case Action.SetActiveUnfrequentlyHideables:
                SetActiveUnfrequentlyHideables((bool)data.Data[0]);
            break;

            case Action.SetActiveAll:
                SetActiveAll((bool)data.Data[0]);
            break;

            case Action.CineIn:
                CineIn((System.Action)data.Data[0]);
            break;

            case Action.CineOut:
                CineOut((System.Action)data.Data[0]);
            break;

            case Action.ClockHand:
                ClockHand((Vector3)data.Data[0]);
            break;

            case Action.ClockSetActive:
                ClockSetActive((bool)data.Data[0]);
            break;

            case Action.SetActiveSection:
                SetActiveSection((Section)data.Data[0], (bool)data.Data[1]);
            break;

            case Action.TutorialCompleted:
                TutorialCompleted();
            break;
        }
    }

    #region HUD
    public enum Section
	{
		Clock,
		Life,
		Pause,
		Switcher,
		SickTask,
		OrphanTask,
		homelessTask,
	}
	private void SetHUD()
	{
		// Everything starts hidden and click-through; the lord group also starts at zero scale,
		// which LordMultiplier tweens up.
		frequentlyHideables.alpha = 0;
		frequentlyHideables.interactable = false;
		frequentlyHideables.blocksRaycasts = false;
		
        unfrequentlyHideables.alpha = 0;
		unfrequentlyHideables.interactable = false;
		unfrequentlyHideables.blocksRaycasts = false;

		group.alpha = 0;
		group.interactable = false;
		group.blocksRaycasts = false;
		group.gameObject.transform.localScale = Vector3.zero;
	}

	private void SetActiveFrequentlyHideables(bool value, float time = .5f)
	{
		// Showing fades alpha from 0 to 1 over time*1.5 (0.75 s by default), and hiding fades it
		// from 1 to 0 over time (0.5 s). interactable and blocksRaycasts switch at once, not when
		// the fade ends.
		LeanTween.value(gameObject, alpha => frequentlyHideables.alpha = alpha, value ? 0 : 1, value ? 1 : 0, value ? time * 1.5f : time).setEaseInOutSine();
		
        frequentlyHideables.interactable = value;
		frequentlyHideables.blocksRaycasts = value;
		
        // Without autoAlternate the other group is left alone.
        if (!autoAlternate) return;
		
        // Mirrors the first group: showing the frequent items fades the unfrequent ones from 1 to
        // 0 over time, and hiding them fades the unfrequent ones back in over time*1.5.
        LeanTween.value(gameObject, alpha => unfrequentlyHideables.alpha = alpha, !value ? 0 : 1, value ? 0 : 1, !value ? time * 1.5f : time).setEaseInOutSine();
		unfrequentlyHideables.interactable = !value;
		unfrequentlyHideables.blocksRaycasts = !value;
	}

	private void SetActiveUnfrequentlyHideables(bool value, float time = .5f)
	{
		LeanTween.value(gameObject, alpha => unfrequentlyHideables.alpha = alpha, value ? 0 : 1, value ? 1 : 0, value ? time * 1.5f : time).setEaseInOutSine();
		
        unfrequentlyHideables.interactable = value;
		unfrequentlyHideables.blocksRaycasts = value;
	}

	private void SetActiveAll(bool value, float time = 0.5f)
	{
		SetActiveFrequentlyHideables(value, time);
		SetActiveUnfrequentlyHideables(value, time);
	}

	private void SetActiveSection(Section section, bool value)
	{
		switch (section)
		{
			case Section.Clock:
            	GroupController(ref clock, value);
			break;
			
			case Section.Life:
            	GroupController(ref life, value);
			break;
			
			case Section.Pause:
            	GroupController(ref pause, value);
			break;
			
			case Section.Switcher:
            	GroupController(ref switcher, value);
			break;
			
			case Section.SickTask:
            	GroupController(ref sickTask, value);
			break;
			
			case Section.OrphanTask:
            	GroupController(ref orphanTask, value);
			break;
			
			case Section.homelessTask:
            	GroupController(ref homelessTask, value);
			break;
		}
	}

	private void GroupController(ref CanvasGroup group, bool value)
	{
		// Section toggles are instant: alpha jumps to 0 or 1, and input follows the same flag.
		group.alpha = value ? 1 : 0;

        group.interactable = value;
		group.blocksRaycasts = value;
	}

	#endregion
	
	// ---------------------------------------------------------------------------------

	#region Pause
	public void SetActiveAllWhenCrossingDoor(bool value) => SetActiveFrequentlyHideables(value);
	#endregion

	// ---------------------------------------------------------------------------------

	#region Life
	private void SetPlagueLife(int size, int life)
    {
		// maxValue is set before value because Slider clamps value to its range; setting life
		// first could cut it to the old maximum.
		plagueLifeSlider.maxValue = size;
		plagueLifeSlider.value = life;
	}

	private void PlagueIncomingDamageAndRecoveryVisualFeedback(int amount, bool smooth, System.Action onCompleted)
    {
        if (smooth)
        {
            // Cancels the previous smooth tween so two tweens never write the slider at once; the
            // body clears the id, so the loop runs at most once.
            while (plagueTweenID.HasValue)
            {
                LeanTween.cancel(plagueLifeSlider.gameObject, plagueTweenID.Value, false);
                plagueTweenID = null;
            }

            // Tweens from the current slider value to amount over 0.75 s with an overshooting
            // ease, then runs onCompleted; the uniqueId is stored for the next cancel.
            plagueTweenID = LeanTween.value(plagueLifeSlider.gameObject, value =>
            {
                plagueLifeSlider.value = value;
            }, plagueLifeSlider.value, amount, 0.75f).setEaseInOutBack().setOnComplete(onCompleted).uniqueId;
        }
        else
        {
            // Non-smooth updates jump straight to amount and report completion in the same call.
            plagueLifeSlider.value = amount;
            onCompleted?.Invoke();
        }
    }

    private void ScoreParticle(int value)
    {
        // Positive values play the halo and the fire sound; zero or negative values play death and
        // its sound.
        var emitter = value > 0 ? halo : death;
        ParticleModule.Play(emitter);

        if (value > 0)
        {
            SoundManager.PlaySoundByName("Effect_UI_Fire");
        }
        else
        {
            SoundManager.PlaySoundByName("Effect_UI_Death");
        }
    }

    private void ClockHand(Vector3 rotation) => clockHand.transform.eulerAngles = rotation;

	/// <summary>
	/// Only alpha changes; the clock group's input settings stay as they were.
	/// </summary>
	private void ClockSetActive(bool value) => ClockGroup.alpha = value ? 1 : 0;
	#endregion

	// ---------------------------------------------------------------------------------

	#region Buttons
	private void LordMultiplier(int amount, Sprite _lord)
	{
		// Shows the lord sprite with +amount, so 3 becomes "+3". It then scales the group from its
		// current scale to one over 2 s with the inspector ease. On completion it hides and
		// shrinks back to zero, ready for the next reward.
		group.alpha = 1f;
		icon.sprite = _lord;
		multiplier.text = $"+{amount}";
		
		SoundManager.PlaySoundByName("Effect_UI_Lord_Reward");

		LeanTween.scale(group.gameObject, Vector3.one, 2f).setEase(pop)
			.setOnComplete(() =>
			{
				group.alpha = 0f;
				group.gameObject.transform.localScale = Vector3.zero;
			});
	}
	#endregion

	// ---------------------------------------------------------------------------------

	#region Refuges
	private void SetRefuges()
    {
		// Startup fills only the orphan and homeless bars.
		UpdateOrphanRefuge(1);
        UpdateHomelessRefuge(1);
	}

    private void UpdateOrphanRefuge(float amount)
    {
        orphansRefuge.fillAmount = amount;
        // The same value picks the bar color from the state gradient, so fill and color move
        // together; 0.5 shows half a bar in the gradient's midpoint color.
        orphansRefuge.color = state.Evaluate(amount);
    }

    private void UpdateHomelessRefuge(float amount)
    {
        homelessRefuge.fillAmount = amount;
        homelessRefuge.color = state.Evaluate(amount);
    }
	
    private void UpdateNursery(float amount)
    {
        nurseryRefuge.fillAmount = amount;
        nurseryRefuge.color = state.Evaluate(amount);
    }
	#endregion

	// ---------------------------------------------------------------------------------

	#region Actions
	private void SetActions()
	{
        // Resets every counter to "0/0" with its check hidden; ClearActions and TutorialCompleted
        // both land here.
        foreach (var action in actionContainers)
        {
            action.check.enabled = false;
            action.info.text = "0/0";
        }
	}

	private void Actions(FounderAction[] actions)
    {
        for (int i = 0; i < actionContainers.Length; i++)
        {
            // Container i counts the actions whose type has enum value i, so the container order
            // must follow that enum. For example, actions of types 0, 0 and 2 give "0/2", "0/0"
            // and "0/1" across three containers.
            actionContainers[i].info.text = "0/" + actions.Where(a => (int)a.type == i).Count();
        }
	}

	private void ActionCompleted(FounderAction action)
    {
        // Reads the counter back from its own text, adds one and writes it out again, so "1/3"
        // becomes "2/3".
        var container = actionContainers[(int)action.type];
        var quantity = container.info.text.Split('/').ConvertAll<string, int>(int.Parse);
        container.info.text = $"{++quantity[0]}/{quantity[1]}";

        // On reaching the total, for example "3/3", the check's parent gets a punch scale and the
        // check appears when the punch ends.
        if (quantity[0] == quantity[1])
        {
		    LeanTween.scale(container.check.transform.parent.gameObject, Vector3.one * 1.2f, 1.2f).setEase(LeanTweenType.punch).setOnComplete(() =>
            {
                container.check.enabled = true;
            });
        }
    }
	#endregion

	#region CineVFX
	private void CineIn(System.Action completed)
	{
		// Ramps the global shader float _cinematicOn from 0 to 1 over 0.75 s before completed
		// runs; CineOut ramps it back to 0 the same way.
		LeanTween.value(gameObject, value => Shader.SetGlobalFloat("_cinematicOn", value), 0f, 1f, 0.75f).setEase(LeanTweenType.easeInCubic).setOnComplete(completed);
	}

	private void CineOut(System.Action completed)
	{
		LeanTween.value(gameObject, value => Shader.SetGlobalFloat("_cinematicOn", value), 1f, 0f, 0.75f).setEase(LeanTweenType.easeInCubic).setOnComplete(completed);
	}
	#endregion

	// ---------------------------------------------------------------------------------

	#region Tutorial
	private void TutorialCompleted()
    {
        // Finishing the tutorial only clears the action counters.
        SetActions();
	}
	#endregion
}

/// <summary>
/// Carries positional arguments for Update; the order of the values passed must match the casts in
/// OnUpdate.
/// </summary>
public class DataWrapper
{
    public object[] Data { get; set; }
    
    public DataWrapper(params object[] data)
    {
        this.Data = data;
    }
}
