using System;
using UnityEngine;

/// <summary>
/// A clock controller for the day
/// </summary>
public class DayTime : MonoBehaviour
{
	[SerializeField] private int[] delays;
	/// <summary>
	/// Counts one section less than there are delays, for example 5 delays give 4 sections.
	/// </summary>
	public int Sections => delays.Length - 1;
	public event Action<int> SectionBegan;
	public event Action<int> SectionEnded;
	
	
	//Methods 
	/// <summary>
	/// Initializes the day cycle
	/// </summary>
	public void Init()
	{
		
	}

	public void Pause()
	{
		
	}

	public void Resume()
	{
		
	}

	public void Stop()
	{
		
	}
	
	/// <summary>
	/// Clean references 
	/// </summary>
	public void Clean()
	{
		
	}
}
