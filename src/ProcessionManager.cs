/*
 * Spends a pool of students to unlock procession regions one after another. Once the fifth region
 * is shown, it moves the procession along local X while its timeline plays, and raises
 * ProcessionComplete at the end. StartProcession adds students to remainingStudents and shows
 * again the furthest region already unlocked. Region buttons call OnRegionBtnPressed, which shows
 * a region only if the pool covers its requirement, then deducts that requirement through
 * SetStudentsPerRegion. ShowRegion enables every earlier region together with the chosen one.
 * StopProcession resets position and hides objects but keeps the pool and the unlocked region.
 * Initialize must run before the other public methods that use the UI manager.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using Cinemachine;
using UnityEngine.Playables;

public class ProcessionManager : MonoBehaviour
{
    [Header("Procession Settings")]
    [SerializeField] private int finalProcessionPointInX = 100;
    /// <summary>
    /// processionSpeed is passed to LeanTween as the tween's duration in seconds, so larger values
    /// move the procession more slowly.
    /// </summary>
    [SerializeField] private int processionSpeed = 100;

    /// <summary>
    /// Each region type is expected once here: GetRegion takes the first match, and
    /// SubstractStudents deducts once per matching entry.
    /// </summary>
    [SerializeField] private ProcessionType[] regions;
    /// <summary>
    /// Shown by index to match the AvatarsConfig array given to StartProcession, so this array must
    /// be at least as long.
    /// </summary>
    [SerializeField] private GameObject[] avatars;

    private UIManagerChapter5 uiManager;
    public GameObject procession;
    public UnityAction ProcessionComplete;
    public CinemachineVirtualCamera camera;

    /// <summary>
    /// Set by GetRegionsBasedInStudents to the last entry whose requirement the given count meets.
    /// </summary>
    private ProcessionRegionType processionState;
    /// <summary>
    /// The last region unlocked by a button; StartProcession uses it to show the regions again
    /// after a stop.
    /// </summary>
    private ProcessionRegionType processionStateisActivated;

    private int currentStudents = 0;
    /// <summary>
    /// Pool of students not yet spent on regions; it adds up across StartProcession calls and is
    /// reduced only by SubstractStudents.
    /// </summary>
    private int remainingStudents = 0;
    /// <summary>
    /// Once ShowRegion sets it for the fifth region, each later StartProcession resumes movement
    /// directly.
    /// </summary>
    private bool isProcessionStarted = false;

    /// <summary>
    /// The procession's local position at start, which StopProcession puts it back to.
    /// </summary>
    private Vector3 processionInitialPos;

    /// <summary>
    /// Timeline on the procession object, played together with the tween and stopped by
    /// StopProcession.
    /// </summary>
    private PlayableDirector processionDirector;

    private void Awake() 
    {
        processionDirector = procession.GetComponent<PlayableDirector>();
        processionInitialPos = procession.transform.localPosition;

        // Both states start at None, so the first StartProcession's switch matches no case and
        // only the first region button is offered.
        processionState = ProcessionRegionType.None;
        processionStateisActivated = ProcessionRegionType.None;
    }

    public void Initialize(UIManagerChapter5 uiManager) 
    {
        this.uiManager = uiManager;
        // Shows each region in the UI as 0 out of its required count.
        SetRegionsStudentsInUI();
    }

    public void ActiveProcession(bool active) 
    {
        // Only toggles the go-to-procession UI; procession state is unchanged.
        uiManager.ShowGoToProcessionUI(active);

        Debug.Log("ESTA " + active.ToString());
    }

    public void StopProcession() 
    {
        uiManager.ShowGoToProcessionUI(true);
        uiManager.HideProcessionRegionBtn();

        // Cancels the tween before resetting the position, so the running tween cannot move the
        // object again; region activated flags and the pool are kept.
        LeanTween.cancel(procession);
        procession.transform.localPosition = processionInitialPos;
        DisableAllObjects();
        processionDirector.Stop();
    }

    public void StartProcession(int students, AvatarsConfig[] avatars) 
    {
        uiManager.ShowGoToProcessionUI(false);

        uiManager.SetTotalStudents(students);

        GetRegionsBasedInStudents(students);

        ShowAvatars(avatars);

        currentStudents = students;
        // Adds to the pool instead of replacing it: 20 students left from an earlier start plus 30
        // new ones gives 50.
        remainingStudents += students;

        // Shows again the last region unlocked by a button, with all regions before it, and offers
        // the next region's button; for the fifth region, ShowRegion starts the movement itself.
        switch (processionStateisActivated)
        {
            case ProcessionRegionType.first:
                ShowRegion(ProcessionRegionType.first);
                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.second, true);
                break;
            case ProcessionRegionType.second:
                ShowRegion(ProcessionRegionType.second);
                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.third, true);
                break;
            case ProcessionRegionType.third:
                ShowRegion(ProcessionRegionType.third);
                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.fourth, true);
                break;
            case ProcessionRegionType.fourth:
                ShowRegion(ProcessionRegionType.fourth);
                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.fifth, true);
                break;
            case ProcessionRegionType.fifth:
                ShowRegion(ProcessionRegionType.fifth);
                break;
        }

        // After the fifth region has been shown once, a restart resumes movement; otherwise the
        // player starts over from the first region button.
        if (isProcessionStarted)
        {
            StartContinousMovement();
        }
        else 
        {
            uiManager.ShowProcessionRegionBtn(ProcessionRegionType.first, true);
        }
    }

    private void StartContinousMovement() 
    {
        uiManager.HideProcessionRegionBtn();
        // Cancelling first means a second call restarts the tween from the current position.
        LeanTween.cancel(procession);
        // The tween starts from the current local X, so after StopProcession resets the position,
        // the full distance is covered again in the full time.
        LeanTween.moveLocalX(procession, finalProcessionPointInX, processionSpeed).setOnComplete(FinishProcession);
        processionDirector.Play();
    }

    private void FinishProcession() 
    {
        ProcessionComplete?.Invoke();
    }

    private void GetRegionsBasedInStudents(int students) 
    {
        // Keeps the last matching entry in array order, not the one with the highest requirement:
        // requirements 10, 30, 20 with 25 students pick the 20 entry.
        for (int i = 0; i < regions.Length; i++)
        {
            if (regions[i].studentsRequired <= students)
            {
                processionState = regions[i].region;
            }
        }
    }

    /// <summary>
    /// Set the maxStudentsAndCurrentStudents in the UI
    /// </summary>
    private void SetRegionsStudentsInUI() 
    {
        // A struct local must have both fields assigned before it is passed, which the loop does
        // on each pass.
        ProcessionRegionStudents studentsRegion;
        for (int x = 0; x < regions.Length; x++)
        {
            studentsRegion.currentStudents = 0;
            studentsRegion.maxStudents = regions[x].studentsRequired;
            uiManager.SetStudentsInRegion(regions[x].region, studentsRegion);
        }
    }

    /// <summary>
    /// Update the maxStudentsAndCurrentStudents in the UI
    /// </summary>
    /// <returns>Returns the CurrentStudents and MaxStudents of the procession region. Ex:20/50</returns>
    private ProcessionRegionStudents SetStudentsPerRegion(ProcessionRegionType region) 
    {
        // If the pool covers the region, deducts the full requirement and reports it as full;
        // otherwise reports the pool as partial progress without deducting. For example, a
        // requirement of 50 with 20 left shows 20/50 and keeps the 20.
        ProcessionRegionStudents students = new ProcessionRegionStudents();

        for (int i = 0; i < regions.Length; i++)
        {
            if (regions[i].region == region)
            {
                if (regions[i].studentsRequired <= remainingStudents)
                {
                    students.currentStudents = regions[i].studentsRequired;
                    students.maxStudents = regions[i].studentsRequired;
                    SubstractStudents(region, regions[i].studentsRequired);
                    return students;
                }
                else
                {
                    students.currentStudents = remainingStudents;
                    students.maxStudents = regions[i].studentsRequired;
                    return students;
                }
            }
        }
        // A region type with no entry returns 0 of 0.
        return students;
    }

    private void SubstractStudents(ProcessionRegionType region, int studentsToSubstract) 
    {
        for (int i = 0; i < regions.Length; i++)
        {
            if (regions[i].region == region) 
            {
                // Runs once per matching entry, then shows the new pool as the total.
                remainingStudents -= studentsToSubstract;
            }
        }
        uiManager.SetTotalStudents(remainingStudents);
    }

    private bool CanShowRegion(ProcessionRegionType region) 
    {
        for (int i = 0; i < regions.Length; i++)
        {
            // True when an entry of that type needs no more than the pool; this is checked before
            // SetStudentsPerRegion deducts.
            if (regions[i].region == region && regions[i].studentsRequired <= remainingStudents)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The region needs to be lower than the total of students
    /// </summary>
    public bool CanShowNextRegion(int students) 
    {
        for (int i = 0; i < regions.Length; i++)
        {
            // A region that needs exactly the given count is not counted, and regions already
            // activated are skipped.
            if (regions[i].studentsRequired < students && !regions[i].activated)
            {
                return true;
            }
        }
        return false;
    }

    private GameObject GetRegion(ProcessionRegionType region) 
    {
        for (int i = 0; i < regions.Length; i++)
        {
            // Returns the first entry's object for the type, or null when no entry matches.
            if (regions[i].region == region) return regions[i].gameObject;
        }

        return null;
    }

    public void OnRegionBtnPressed(int region) 
    {
        ProcessionRegionStudents studentsRegion;
        // Buttons 1 to 5 map to the first through fifth regions; any other number does nothing.
        // With a pool of 60 and a first region needing 50, pressing 1 shows the region, shows
        // 50/50 and leaves 10.
        switch (region)
        {
            case 1: // first region
                if(CanShowRegion(ProcessionRegionType.first))
                {
                    ShowRegion(ProcessionRegionType.first);
                    // Recorded so a later StartProcession can show regions again up to this one;
                    // the button is then disabled so the same region cannot be paid for twice.
                    processionStateisActivated = ProcessionRegionType.first;
                    uiManager.ProcessionBtnInteractivity(ProcessionRegionType.first, false);
                }
                studentsRegion = SetStudentsPerRegion(ProcessionRegionType.first);
                uiManager.SetStudentsInRegion(ProcessionRegionType.first, studentsRegion);
                break;
            case 2: // second region
                if (CanShowRegion(ProcessionRegionType.second))
                {
                    ShowRegion(ProcessionRegionType.second);
                    processionStateisActivated = ProcessionRegionType.second;
                    uiManager.ProcessionBtnInteractivity(ProcessionRegionType.second, false);
                }
                studentsRegion = SetStudentsPerRegion(ProcessionRegionType.second);
                uiManager.SetStudentsInRegion(ProcessionRegionType.second, studentsRegion);
                break;
            case 3: // third region
                if (CanShowRegion(ProcessionRegionType.third))
                {
                    ShowRegion(ProcessionRegionType.third);
                    processionStateisActivated = ProcessionRegionType.third;
                    uiManager.ProcessionBtnInteractivity(ProcessionRegionType.third, false);
                }
                studentsRegion = SetStudentsPerRegion(ProcessionRegionType.third);
                uiManager.SetStudentsInRegion(ProcessionRegionType.third, studentsRegion);
                break;
            case 4: // fourth region
                if (CanShowRegion(ProcessionRegionType.fourth))
                {
                    ShowRegion(ProcessionRegionType.fourth);
                    processionStateisActivated = ProcessionRegionType.fourth;
                    uiManager.ProcessionBtnInteractivity(ProcessionRegionType.fourth, false);
                }
                studentsRegion = SetStudentsPerRegion(ProcessionRegionType.fourth);
                uiManager.SetStudentsInRegion(ProcessionRegionType.fourth, studentsRegion);
                break;
            case 5: // fifth region
                if (CanShowRegion(ProcessionRegionType.fifth))
                {
                    ShowRegion(ProcessionRegionType.fifth);
                    processionStateisActivated = ProcessionRegionType.fifth;
                    uiManager.ProcessionBtnInteractivity(ProcessionRegionType.fifth, false);
                }
                studentsRegion = SetStudentsPerRegion(ProcessionRegionType.fifth);
                uiManager.SetStudentsInRegion(ProcessionRegionType.fifth, studentsRegion);
                break;
        }
    }

    /// <summary>
    /// Shows the region and all the regions before it
    /// </summary>
    private void ShowRegion(ProcessionRegionType region) 
    {
        switch (region)
        {
            case ProcessionRegionType.first: // first region
                GetRegion(ProcessionRegionType.first).SetActive(true);
                // Only the chosen region is flagged as activated; earlier regions are enabled but
                // keep their own flag.
                GetRegion(ProcessionRegionType.first).GetComponent<ProcessionType>().activated = true;
                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.second, true);
                break;
            case ProcessionRegionType.second: // second region
                GetRegion(ProcessionRegionType.first).SetActive(true);
                GetRegion(ProcessionRegionType.second).SetActive(true);
                GetRegion(ProcessionRegionType.second).GetComponent<ProcessionType>().activated = true;

                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.third, true);
                break;
            case ProcessionRegionType.third: // third region
                GetRegion(ProcessionRegionType.first).SetActive(true);
                GetRegion(ProcessionRegionType.second).SetActive(true);
                GetRegion(ProcessionRegionType.third).SetActive(true);
                GetRegion(ProcessionRegionType.third).GetComponent<ProcessionType>().activated = true;

                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.fourth, true);
                break;
            case ProcessionRegionType.fourth: // fourth region
                GetRegion(ProcessionRegionType.first).SetActive(true);
                GetRegion(ProcessionRegionType.second).SetActive(true);
                GetRegion(ProcessionRegionType.third).SetActive(true);
                GetRegion(ProcessionRegionType.fourth).SetActive(true);
                GetRegion(ProcessionRegionType.fourth).GetComponent<ProcessionType>().activated = true;

                uiManager.ShowProcessionRegionBtn(ProcessionRegionType.fifth, true);
                break;
            case ProcessionRegionType.fifth: // fifth region
                GetRegion(ProcessionRegionType.first).SetActive(true);
                GetRegion(ProcessionRegionType.second).SetActive(true);
                GetRegion(ProcessionRegionType.third).SetActive(true);
                GetRegion(ProcessionRegionType.fourth).SetActive(true);
                GetRegion(ProcessionRegionType.fifth).SetActive(true);
                GetRegion(ProcessionRegionType.fifth).GetComponent<ProcessionType>().activated = true;

                // The fifth region offers no further button; it marks the procession as started
                // and sets it moving.
                isProcessionStarted = true;
                StartContinousMovement();
                break;
        }
    }

    /// <summary>
    /// Shows the students that you win in the procession
    /// </summary>
    private void ShowAvatars(AvatarsConfig[] avatars) 
    {
        for (int i = 0; i < avatars.Length; i++)
        {
            // Avatar i is shown when config i has state 0, 1 or 2; other states leave that avatar
            // as it was.
            if (avatars[i].currentState == 0 || avatars[i].currentState == 1 || avatars[i].currentState == 2 )
            {
                this.avatars[i].SetActive(true);
            }
        }
    }

    private void DisableAllObjects() 
    {
        // Hides every avatar and region object but leaves the regions' activated flags as they
        // are.
        for (int i = 0; i < avatars.Length; i++)
        {
            avatars[i].SetActive(false);
        }

        for (int i = 0; i < regions.Length; i++)
        {
            regions[i].gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Carries a region's progress to the UI as current and required students, for example 20 of 50.
/// </summary>
[SerializeField]
public struct ProcessionRegionStudents 
{
    /// <summary>
    /// How much students I have
    /// </summary>
    public int currentStudents;

    /// <summary>
    /// The max students this region can hold
    /// </summary>
    public int maxStudents;
}
