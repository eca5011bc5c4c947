/*
 * Runs one patrolling guard: a subclass calls TimeToWork to pause on a job, and Update watches for
 * the player each frame. Once Activate runs, Update also keeps an edge-of-screen proximity icon
 * for the guard, and SetStealthMusic re-invokes itself to set the stealth music volume from
 * distance. On a sighting, FindThePlayer pauses the guard's tweens and starts the WatchFade
 * sequence. The owner is told through ActivateGuard and PlayerBeenSee and answers with Restore or
 * Resume.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class GuardBase : MonoBehaviour
{
	[HideInInspector]
	public Animator myAnim;

	public bool lookRight;

	/// <summary>
	/// Static, so every guard's fade callbacks share one subscriber list: true fades out, false
	/// fades back in.
	/// </summary>
	public static UnityAction<bool> FadeTime;

	public UnityAction TutorialTime;

	public UnityAction<bool, GuardBase> ActivateGuard;

	public System.Action PlayerBeenSee;

	/// <summary>
	/// Gates every sighting check in Update; cleared while working or once the player is found.
	/// </summary>
	public bool canWatch = true;

	public Vector3 originPos;

	public float timeToRotateOne;

	public float timeToRotateTwo;

	public float walkSpeed;

	public float distanceToDiscover;

	public float positionOneMove;

	public float positionTwoMove;

	private SortingGroup mySortingGroup;

	public GameObject player;

	public GameObject depthMedidor;

	private Transform myCharacter;

	private Canvas proximityCanvas;

	private Image proximityImage;

	private Coroutine workingCoroutine;

	/// <summary>
	/// Players closer than this many units are not seen by the facing check, though the separate
	/// 1.5-unit check still catches them.
	/// </summary>
	private float blindPointRange = 3f;

	private bool isActivate;

    /// <summary>
    /// Set by SetProximityicon to the guard's list slot plus 2 and used as an extra height offset
    /// for the icon.
    /// </summary>
    private int proximityID;

	private int myWorkId;

	private int mySkin;

	private BlinkController blink;

	protected virtual void Awake()
	{
		originPos = base.transform.localPosition;
		mySortingGroup = GetComponent<SortingGroup>();
		proximityCanvas = GetComponentInChildren<Canvas>();
		// Needs the main camera to have a child carrying a Camera, which renders this canvas.
		proximityCanvas.worldCamera = Camera.main.transform.GetChild(0).GetComponent<Camera>();
		proximityCanvas.planeDistance = 10f;
		proximityCanvas.sortingLayerName = "UI";
		proximityImage = proximityCanvas.GetComponentInChildren<Image>();
	}

	/// <summary>
	/// Must run before the first Update, which reads myCharacter and player.
	/// </summary>
	public virtual void Initialized(GameObject depthM, int skinID, int workId)
	{
		myWorkId = workId;
		depthMedidor = depthM;
		myAnim = GetComponentInChildren<Animator>();
		myAnim.applyRootMotion = true;
		blink = myAnim.GetComponent<BlinkController>();
		myCharacter = myAnim.transform;
		// Facing right is shown by a 180° yaw plus a z-scale of -1; Rotate repeats the same pair.
		if (!lookRight)
		{
			myCharacter.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			myCharacter.transform.localScale = new Vector3(myCharacter.transform.localScale.x, myCharacter.transform.localScale.y, 1f);
		}
		else
		{
			myCharacter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			myCharacter.transform.localScale = new Vector3(myCharacter.transform.localScale.x, myCharacter.transform.localScale.y, -1f);
		}
		// Skin IDs are 1-based: skin 3 shows icon child 2, while skin 7 reuses child 0 and sets
		// the CarryBaby animation flag.
		if (skinID == 7)
		{
			myAnim.SetBool("CarryBaby", value: true);
			proximityImage.transform.GetChild(1).GetChild(0).gameObject.SetActive(value: true);
		}
		else
		{
			proximityImage.transform.GetChild(1).GetChild(skinID - 1).gameObject.SetActive(value: true);
		}
		mySkin = skinID;
	}

	public virtual void Activate()
	{
		isActivate = true;
		if (TutorialTime != null)
		{
			TutorialTime();
		}
		if (ActivateGuard != null)
		{
			ActivateGuard(arg0: true, this);
		}
		SetStealthMusic();
	}

	/// <summary>
	/// Slot 0 gives 2, so the icon sits 2 + 2 = 4 units above the guard, and each later slot sits
	/// one unit higher.
	/// </summary>
	public void SetProximityicon(int myId)
	{
		proximityID = myId + 2;
	}

	protected virtual void Update()
    {
		// The icon shows only once the guard is 10 or more units from the camera.
		if (isActivate && Vector2.Distance(base.transform.position, Camera.main.transform.position) >= 10f)
		{
			proximityCanvas.gameObject.SetActive(value: true);
			Vector3 iconPosition = new Vector3(base.transform.position.x, base.transform.position.y + 2f + proximityID, base.transform.position.z);
			proximityImage.transform.position = iconPosition;
			iconPosition = proximityImage.transform.localPosition;
			// Keeps the icon inside the canvas rectangle, ±900 by ±400 in local units, so it stays
			// on the screen edge.
			if (iconPosition.y <= -400f)
			{
				iconPosition.y = -400f;
			}
			if (iconPosition.y >= 400f)
			{
				iconPosition.y = 400f;
			}
			if (iconPosition.x <= -900f)
			{
				iconPosition.x = -900f;
			}
			if (iconPosition.x >= 900f)
			{
				iconPosition.x = 900f;
			}
			proximityImage.transform.localPosition = iconPosition;
			// Fill is (26 - distance) / 20: at 10 units it is 0.8, and at 16 units it is 0.5.
			float closeness = 20f - (Vector2.Distance(base.transform.position, Camera.main.transform.position) - 6f);
			proximityImage.transform.GetChild(0).GetComponent<Image>().fillAmount = closeness / 20f;
		}
		else
		{
			proximityCanvas.gameObject.SetActive(value: false);
		}
		// Facing right sees players at x ≥ guard x; facing left sees players at x < guard x. Both
		// need the player within distanceToDiscover but past blindPointRange, able to move and not
		// hiding.
		if (lookRight)
		{
			if (Vector2.Distance(player.transform.position, base.transform.position) <= distanceToDiscover && player.transform.position.x >= base.transform.position.x && canWatch && player.GetComponent<PlayerAgentMovement>().canMove && !player.GetComponent<PlayerAgentMovement>().inHide && Vector2.Distance(player.transform.position, base.transform.position) > blindPointRange)
			{
				FindThePlayer();
			}
		}
		else if (Vector2.Distance(player.transform.position, base.transform.position) <= distanceToDiscover && player.transform.position.x < base.transform.position.x && canWatch && player.GetComponent<PlayerAgentMovement>().canMove && !player.GetComponent<PlayerAgentMovement>().inHide && Vector2.Distance(player.transform.position, base.transform.position) > blindPointRange)
		{
			FindThePlayer();
		}
		// Within 1.5 units the player is caught whichever way the guard faces, even if the player
		// cannot move.
		if (Vector2.Distance(player.transform.position, base.transform.position) <= 1.5f && canWatch && !player.GetComponent<PlayerAgentMovement>().inHide)
		{
			FindThePlayer();
		}
		// Pins the model's local z to -2 every frame, undoing any z drift from root motion.
		myCharacter.transform.localPosition = new Vector3(myCharacter.transform.localPosition.x, myCharacter.transform.localPosition.y, -2f);

    }

    /// <summary>
    /// Flips the facing and applies the matching yaw/z-scale pair.
    /// </summary>
    protected virtual void Rotate()
	{
		lookRight = !lookRight;
		if (!lookRight)
		{
			myCharacter.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			myCharacter.transform.localScale = new Vector3(myCharacter.transform.localScale.x, myCharacter.transform.localScale.y, 1f);
		}
		else
		{
			myCharacter.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			myCharacter.transform.localScale = new Vector3(myCharacter.transform.localScale.x, myCharacter.transform.localScale.y, -1f);
		}
	}

	protected virtual void TimeToWork(float delayTime)
	{
		workingCoroutine = StartCoroutine(WorkTime(delayTime));
	}

	private IEnumerator WorkTime(float delayTime)
	{
		// Work ID 0 just idles; IDs 1–3 play a job animation and stop watching for the delay. Any
		// other ID does nothing, so ContinueWithBehavior is never called.
		switch (myWorkId)
		{
		// Here ContinueWithBehavior runs before the turn, while the job cases turn first.
		case 0:
			yield return new WaitForSeconds(delayTime);
			print("Espero " + delayTime);
			ContinueWithBehavior();
			Rotate();
			break;
		case 1:
			Rotate();
			myAnim.SetBool("Work", value: true);
			blink.EnabledDisable(enable: false);
			canWatch = false;
			yield return new WaitForSeconds(delayTime);
			canWatch = true;
			myAnim.SetBool("Work", value: false);
			blink.EnabledDisable(enable: true);
			ContinueWithBehavior();
			break;
		case 2:
			Rotate();
			myAnim.SetBool("Sweeping", value: true);
			blink.EnabledDisable(enable: false);
			canWatch = false;
			yield return new WaitForSeconds(delayTime);
			canWatch = true;
			myAnim.SetBool("Sweeping", value: false);
			blink.EnabledDisable(enable: true);
			ContinueWithBehavior();
			break;
		case 3:
			Rotate();
			myAnim.SetBool("Cooking", value: true);
			blink.EnabledDisable(enable: false);
			canWatch = false;
			yield return new WaitForSeconds(delayTime);
			canWatch = true;
			myAnim.SetBool("Cooking", value: false);
			blink.EnabledDisable(enable: true);
			ContinueWithBehavior();
			break;
		}
	}

	protected virtual void ContinueWithBehavior()
	{
	}

	private void SetStealthMusic()
	{
		// Distance bands: ≤5 gives 0.21, 5–10 gives 0.19, 10–15 gives 0.1, and beyond 15 the
		// volume is 0.
		float newVolument = 0f;
		if (Vector2.Distance(base.transform.position, player.transform.position) <= 5f)
		{
			newVolument = 0.21f;
		}
		if (Vector2.Distance(base.transform.position, player.transform.position) <= 10f && Vector2.Distance(base.transform.position, player.transform.position) > 5f)
		{
			newVolument = 0.19f;
		}
		if (Vector2.Distance(base.transform.position, player.transform.position) <= 15f && Vector2.Distance(base.transform.position, player.transform.position) > 10f)
		{
			newVolument = 0.1f;
		}
		MusicManager.ActiveMusicByName("Stealth", isLoop: true, newVolument);
		// Repeats every 0.5 s while active; after Restore, the next pending call sets the volume
		// once more and then stops.
		if (isActivate)
		{
			Invoke("SetStealthMusic", 0.5f);
		}
	}

	public virtual void Resume()
	{
		LeanTween.resume(base.gameObject);
		canWatch = true;
	}

	/// <summary>
	/// Clears canWatch so Update does not trigger again; only Resume or Restore (if a job was
	/// running) set it back.
	/// </summary>
	protected virtual void FindThePlayer()
	{
		canWatch = false;
		StartCoroutine(WatchFade());
		LeanTween.pause(base.gameObject);
		myAnim.SetTrigger("Point");
	}

	/// <summary>
	/// Calls ActivateGuard with false. Job flags and canWatch are reset only when a job coroutine
	/// has been started.
	/// </summary>
	public virtual void Restore()
	{
		if (ActivateGuard != null)
		{
			ActivateGuard(arg0: false, this);
		}
		if (workingCoroutine != null)
		{
			StopCoroutine(workingCoroutine);
			canWatch = true;
			myAnim.SetBool("Cooking", value: false);
			myAnim.SetBool("Sweeping", value: false);
			myAnim.SetBool("Work", value: false);
			blink.EnabledDisable(enable: true);
		}
		isActivate = false;
	}

	private IEnumerator WatchFade()
	{
		if (mySkin != 6)
		{
			SoundManager.PlaySoundByName("Effect_IGotU", loop: false);
		}
		else
		{
			// The int overload excludes the max, so index is 0–5.
			int index = UnityEngine.Random.Range(0, 6);
			SoundManager.PlaySoundByName("Effect_DadAngry" + index, loop: false);
		}
		player.GetComponent<PlayerAgentMovement>().BeenSee();
		// Timeline: fade out at 0.8 s, PlayerBeenSee at 1.8 s, fade back in at 3.8 s.
		yield return new WaitForSeconds(0.8f);
		if (FadeTime != null)
		{
			FadeTime(true);
		}
		yield return new WaitForSeconds(1f);
		if (PlayerBeenSee != null)
		{
			PlayerBeenSee();
		}
		yield return new WaitForSeconds(2f);
		if (FadeTime != null)
		{
			FadeTime(false);
		}
	}

	/// <summary>
	/// Entering a room trigger registers this guard with that room.
	/// </summary>
	private void OnTriggerEnter(Collider col)
	{
		if (col.transform.GetComponent<RoomController>())
		{
			col.transform.GetComponent<RoomController>().AddNewGuard(this);
		}
	}
}
