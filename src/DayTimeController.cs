/*
 * Drives a day as four back-to-back LeanTween steps, one per section, each created in the
 * completion callback of the step before. Sections is raised with 0 to 3 as each step begins, and
 * DayEnded when the night step finishes. StartDay() tweens an angle and reports it through
 * Rotation, while StartDay(clockHand) rotates the given object directly. The four nullable ids
 * hold the tweens created so far so Pause, Resume and Stop can reach them. DeInit drops all
 * subscribers.
 */
using Helper.CooperativeThreading;
using System;
using UnityEngine;

/// <summary>
/// Controls the clock hand for the day 
/// </summary>
public class DayTimeController : MonoBehaviour
{
	/// <summary>
	/// Each section covers a quarter turn. In StartDay() the z angle runs 90 to 0, 0 to -90, -90 to
	/// -180, then -180 to -270.
	/// </summary>
	private const int ANGLE = -90; //-90 by default
	public event Action<Vector3> Rotation;
	public Action<int> Sections;
	public Action DayBegan;
	public Action DayEnded;

	[SerializeField] private float morning;
	public float Morning => morning;

	[SerializeField] private float midday;
	public float Midday => midday;
	[SerializeField] private float sunset;
	public float Sunset => sunset;
	[SerializeField] private float night;
	public float Night => night;

	private GameObject clockHand;
	private int? morID, midID, sunID, nightID;
	private readonly Func<float,Vector3> Angle = (float a) => Vector3.forward * a;

	//Methods
	public void StartDay()
	{
		// DayBegan subscribers run before section 0 is announced.
		DayBegan?.Invoke();
		Sections?.Invoke(0);

		// Puts the hand at the starting angle (0, 0, 90) at once, before the morning tween reports
		// any value.
		UIManagerChapter4.Update.Invoke(UIManagerChapter4.Action.ClockHand, 
			new DataWrapper(Angle(-ANGLE)));

		// The next id is only assigned when this tween completes, so each later section starts
		// exactly when the previous one ends.
		morID = LeanTween.value(gameObject, Rotation, Angle(-ANGLE), Angle(0), morning).setOnComplete(() =>
		{
			Sections?.Invoke(1);

			midID = LeanTween.value(gameObject, Rotation, Angle(0), Angle(ANGLE), midday).setOnComplete(() =>
			{
				Sections?.Invoke(2);

				sunID = LeanTween.value(gameObject, Rotation, Angle(ANGLE), Angle(2 * ANGLE), sunset).setOnComplete(() =>
				{
					Sections?.Invoke(3);

					// DayEnded is read here as a value when the night tween is created, so
					// handlers added to it after this point are not called for this day.
					nightID = LeanTween.value(gameObject, Rotation, Angle(2 * ANGLE), Angle(3 * ANGLE), night).setOnComplete(DayEnded).uniqueId;
				}).uniqueId;
			}).uniqueId;
		}).uniqueId;
	}

	/// <summary>
	/// Unlike the other overload, this one raises no DayBegan and sets no start angle; each step
	/// turns the object -90 degrees from wherever it already is.
	/// </summary>
	public void StartDay(GameObject clockHand)
	{
		this.clockHand = clockHand;
		
		Sections?.Invoke(0);

		// The rotation axis is taken from the hand's forward direction at the moment each tween is
		// created.
		morID = LeanTween.rotateAroundLocal(clockHand, clockHand.transform.forward, ANGLE, morning).setOnComplete(() =>
		{
			Sections?.Invoke(1);

			midID = LeanTween.rotateAroundLocal(clockHand, clockHand.transform.forward, ANGLE, midday).setOnComplete(() =>
			{
				Sections?.Invoke(2);

				sunID = LeanTween.rotateAroundLocal(clockHand, clockHand.transform.forward, ANGLE, sunset).setOnComplete(() =>
				{
					Sections?.Invoke(3);

					nightID = LeanTween.rotateAroundLocal(clockHand, clockHand.transform.forward, ANGLE, night).setOnComplete(DayEnded).uniqueId;
				}).uniqueId;
			}).uniqueId;
		}).uniqueId;
	}

	public void Pause()
	{
		if (morID != null)
			LeanTween.pause(morID.Value);
		if (midID != null)
			LeanTween.pause(midID.Value);
		if (sunID != null)
			LeanTween.pause(sunID.Value);
		if (nightID != null)
			LeanTween.pause(nightID.Value);
	}

	public void Resume()
	{
		if (morID != null)
			LeanTween.resume(morID.Value);
		if (midID != null)
			LeanTween.resume(midID.Value);
		if (sunID != null)
			LeanTween.resume(sunID.Value);
		if (nightID != null)
			LeanTween.resume(nightID.Value);
	}

	/// <summary>
	/// Tweens are cancelled on the object they run on: the stored clock hand if one was given,
	/// otherwise this component's own object. Each id is then set to null so later Pause and Resume
	/// calls skip it.
	/// </summary>
	public void Stop()
	{
		if (morID != null)
		{
			if (clockHand)
				LeanTween.cancel(clockHand, morID.Value);
			else
				LeanTween.cancel(gameObject, morID.Value);
			
			morID = null;
		}
		
		if (midID != null)
		{
			if (clockHand)
				LeanTween.cancel(clockHand, midID.Value);
			else
				LeanTween.cancel(gameObject, midID.Value);
			
			midID = null;
		}

		if (sunID != null)
		{
			if (clockHand)
				LeanTween.cancel(clockHand, sunID.Value);
			else
				LeanTween.cancel(gameObject, sunID.Value);
			
			sunID = null;
		}

		if (nightID != null)
		{
			if (clockHand)
				LeanTween.cancel(clockHand, nightID.Value);
			else
				LeanTween.cancel(gameObject, nightID.Value);

			nightID = null;
		}
	}


	public void DeInit()
	{
		Rotation = null;
		Sections = null;
		DayBegan = null;
		DayEnded = null;
	}
}
