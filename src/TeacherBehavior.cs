/*
 * Controls a teacher character that gathers students up to a capacity set by its level, walks
 * beside a student to hold a timed speaking interaction, and animates UI bubbles with LeanTween.
 * Init caches the sibling components, including the Followable that level changes write to, and
 * picks the starting level. From then on, LevelUp and LevelManagement feed ChildrenSpaceManagement
 * to set capacity. NewStudent fills that capacity, and Update recomputes the derived flags each
 * frame and passes canMove to the movement component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Helper.CooperativeThreading;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class TeacherBehavior : MonoBehaviour
{
    #region Actions
    /// <summary>
    /// Raised once a speaking interaction begins, just after its five-second coroutine is started.
    /// </summary>
    public UnityEngine.Events.UnityAction InteractionHappens;
    /// <summary>
    /// Only ever raised with true, from VariableManagement, on each frame in which the students
    /// list count equals NeededStudent.
    /// </summary>
    public UnityEngine.Events.UnityAction<bool> NeededStudents;
    public UnityEngine.Events.UnityAction GotChildren;
    /// <summary>
    /// NewStudent passes true when it accepted the student and false when capacity was already
    /// full.
    /// </summary>
    public UnityEngine.Events.UnityAction<bool> HasSpaceForStudents;
    #endregion

    #region Fields
    [SerializeField] private List<StudentBehavior> students = new List<StudentBehavior>();
    [SerializeField] private ExperienceManagement experienceManagement;
    /// <summary>
    /// ChildrenSpaceManagement sets maxCapacityStudents and availableStudentsToTeach to the level
    /// number, activeStudents counts accepted students, and neededStudents is compared against the
    /// students list count.
    /// </summary>
    [SerializeField] private int maxCapacityStudents, activeStudents, availableStudentsToTeach, neededStudents;
    [SerializeField] private bool canMove;
    /// <summary>
    /// recentlyUsed makes NewStudent ignore calls for 0.3 seconds after each handled call.
    /// </summary>
    private bool hasEnteredClass, hasStudents, recentlyUsed;
    [SerializeField] private bool isJeanne;
    [SerializeField] private Teachers currentTeacherNumber;
    public CurrentLevels currentLevel;
    private PlayerAgentMovement playerAgentMovement;
    private NavMeshAgent navMeshAgent;
    private PlayerAnimator animator;
    private PlayerController info;
    [SerializeField] private Image teachBubble, learnBubble, lookForChildren;
    [SerializeField] private GameObject body;
    [SerializeField] private UIManagerChapter5 uIManagerChapter5 = null;
    public PlayerFlip playerFlip;
    #endregion
    #region Properties
    public bool IsSelected { get; set; }
    public bool ActiveLookFor { get; set; }
    public Followable Followable { get; set; }
    #endregion

    #region Unity API

    /// <summary>
    /// Stores the given teacher value and returns that same value.
    /// </summary>
    public Teachers CurrentTeacherNumber(Teachers teachers)
    {
        currentTeacherNumber = teachers;
        return currentTeacherNumber;
    }

    public void TurnBody(bool active)
    {
        body.SetActive(active);
    }

    public void Init(bool disabledTutorial)
    {
        playerAgentMovement = GetComponent<PlayerAgentMovement>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<PlayerAnimator>();
        playerFlip = GetComponent<PlayerFlip>();
        Followable = GetComponent<Followable>();
        info = GetComponent<PlayerController>();

        // Starting level: Level_1 for isJeanne with the tutorial on, Level_4 for isJeanne with it
        // disabled, and Level_2 for any other teacher; LevelManagement needs the Followable
        // fetched above.
        if (isJeanne && !disabledTutorial)
        {
            currentLevel = CurrentLevels.Level_1;
            LevelManagement();
        }
        else if (isJeanne & disabledTutorial)
        {
            currentLevel = CurrentLevels.Level_4;
            LevelManagement();
        }
        else
        {
            currentLevel = CurrentLevels.Level_2;
            LevelManagement();
        }
        // Both flags start true, so the first Test call can start the search pulse.
        ActiveLookFor = true;
        IsSelected = true;
    }
    #endregion

    #region Properties

    public int ActiveStudents
    {
        get
        {
            return activeStudents;
        }
        set
        {
            activeStudents = value;
        }
    }
    public bool HasStudents
    {
        get
        {
            return hasStudents;
        }
        set
        {
            hasStudents = value;
        }
    }
    public bool HasEnteredClass
    {
        get
        {
            return hasEnteredClass;
        }
        set
        {
            hasEnteredClass = value;
        }
    }
    public int MaxCapacityStudents
    {
        get
        {
            return maxCapacityStudents;
        }
        set
        {
            maxCapacityStudents = value;
        }
    }
    public int AvailableStudentsToTeach
    {
        get
        {
            return availableStudentsToTeach;
        }
        set
        {
            availableStudentsToTeach = value;
        }
    }
    public int NeededStudent
    {
        get
        {
            return neededStudents;
        }
        set
        {
            neededStudents = value;
        }
    }
    public Image LearnBubble
    {
        get
        {
            return learnBubble;
        }
        set
        {
            learnBubble = value;
        }
    }
    public NavMeshAgent MeshAgent
    {
        get
        {
            return navMeshAgent;
        }
        set
        {
            navMeshAgent = value;
        }
    }
    /// <summary>
    /// Replacing this list changes what VariableManagement counts for hasStudents and the
    /// NeededStudents event.
    /// </summary>
    public List<StudentBehavior> Students
    {
        get
        {
            return students;
        }
        set
        {
            students = value;
        }
    }

    public ExperienceManagement ExperienceManager
    {
        get
        {
            return experienceManagement;
        }
        set
        {
            experienceManagement = value;
        }
    }
    #endregion

    #region LevelManagement
    /// <summary>
    /// A zero duration snaps all three bubbles to zero scale at once, hiding them until the
    /// interaction or search animations scale them up.
    /// </summary>
    public void Initialize()
    {
        LeanTween.scale(teachBubble.gameObject, new Vector3(0,0,0),0);
        LeanTween.scale(learnBubble.gameObject, new Vector3(0, 0, 0),0);
        LeanTween.scale(lookForChildren.gameObject, new Vector3(0, 0, 0),0);
    }

    /// <summary>
    /// Level_1 to Level_6 map to a capacity of 1 to 6. None only moves currentLevel to Level_1
    /// without setting capacity, and any value without a case changes nothing.
    /// </summary>
    public void LevelManagement()
    {
        switch (currentLevel)
        {
            case CurrentLevels.None:
                currentLevel = CurrentLevels.Level_1;
           
                break;
            case CurrentLevels.Level_1:
                ChildrenSpaceManagement(1);
                break;
            case CurrentLevels.Level_2:
                ChildrenSpaceManagement(2);
                break;
            case CurrentLevels.Level_3:
                ChildrenSpaceManagement(3);
                break;
            case CurrentLevels.Level_4:
                ChildrenSpaceManagement(4);
                break;
            case CurrentLevels.Level_5:
                ChildrenSpaceManagement(5);
                break;
            case CurrentLevels.Level_6:
                ChildrenSpaceManagement(6);
                break;
        }
    }
    public void LevelUp()
    {     
        // Example: with baseExperience 100, experienceLeft 40 and incrementExperience 1.5, base
        // becomes 60; if the new level's integer value is 2, experienceLeft becomes floor(60 *
        // 2.25) = 135.
        experienceManagement.baseExperience -= experienceManagement.experienceLeft;
        // Advances by one enum step with no upper bound; the new level's integer value is the
        // exponent below.
        currentLevel = (CurrentLevels)(currentLevel + 1);
        float power = Mathf.Pow(experienceManagement.incrementExperience, Convert.ToInt32(currentLevel));
        experienceManagement.experienceLeft = (int)Mathf.Floor(experienceManagement.baseExperience * power);
        LevelManagement();
    }

    /// <summary>
    /// Restores full availability for the new level but leaves activeStudents and the students list
    /// untouched.
    /// </summary>
    private void ChildrenSpaceManagement(int quantity)
    {
        availableStudentsToTeach = quantity;
        maxCapacityStudents = quantity;
        Followable.FollowersCapacity = quantity;
    }
    #endregion
    #region General Method
    /// <summary>
    /// Runs every frame from Update. hasStudents is first set from activeStudents and then
    /// overwritten from the students list count, so the list decides its final value.
    /// activeStudents of zero or less still resets Followable.activeFollowers to 0.
    /// </summary>
    private void VariableManagement()
    {
        if (availableStudentsToTeach >= maxCapacityStudents)
        {
            availableStudentsToTeach = maxCapacityStudents;
        }

        if (activeStudents > 0)
        {
            hasStudents = true;
        }
        else
        {
            hasStudents = false;
            Followable.activeFollowers = 0;
        }

        if(students.Count <= 0)
        {
            hasStudents = false;
        }
        else if(students.Count > 0)
        {
            hasStudents = true;
        }

        // Fires on every frame the counts match, not once, including when both are zero.
        if(students.Count == NeededStudent)
        {
            if(NeededStudents != null)
            {
                NeededStudents(true);
            }
        }
    }

    /// <summary>
    /// Starts the looping search bubble only while searching is enabled, the teacher is selected
    /// and below capacity, then clears ActiveLookFor so later calls don't restart it. It stops the
    /// bubble once capacity is reached or the teacher is deselected. The two branches can't both
    /// run in one call.
    /// </summary>
    public void Test()
    {
       if(ActiveLookFor && IsSelected && activeStudents < availableStudentsToTeach)
        {
            LookForChildrenSeq(true);
            ActiveLookFor = false;
            Debug.Log("entra en test 1");
        }

        if (activeStudents == availableStudentsToTeach || !IsSelected)
        {
            LookForChildrenSeq(false);
            Debug.Log("entra en test 2");
        }
    }

    /// <summary>
    /// Accepted and rejected calls both start the 0.3-second cooldown; calls during it are dropped
    /// with no event. Example: with availableStudentsToTeach 2 and activeStudents 2, the student is
    /// not added and HasSpaceForStudents(false) is raised.
    /// </summary>
    public void NewStudent(StudentBehavior newStudent)
    {     
        if (!recentlyUsed)
        {
            if (activeStudents < availableStudentsToTeach)
            {
                students.Add(newStudent);
                activeStudents++;
                uIManagerChapter5.UpdateChildrenUI(true, activeStudents);

                if (GotChildren != null)
                {
                    GotChildren();
                }

                if (HasSpaceForStudents != null)
                {
                    HasSpaceForStudents(true);
                }

                // Re-arms Test so it can show the search pulse again while space remains.
                ActiveLookFor = true;
            }
            else
            {
                if (HasSpaceForStudents != null)
                {
                    HasSpaceForStudents(false);
                }
            }
            recentlyUsed = true;
            LeanTween.delayedCall(.3f, OnActivationPause);
        }
    }

    /// <summary>
    /// Set by each Interaction call and read by the coroutines after their five-second wait, so a
    /// newer Interaction during that wait changes which student gets GetInteracted.
    /// </summary>
    StudentBehavior currentInteractionStudent;
    /// <summary>
    /// Shared by both interaction branches; Start is given an arrival check and the interaction to
    /// run.
    /// </summary>
    private readonly DelayCallUntil DelayUntil = new DelayCallUntil();
    /// <summary>
    /// Call talks to the student's parent, Talkk to the student; any other value moves
    /// the teacher but starts no interaction.
    /// </summary>
    public void Interaction(InteractionTeacherType numberToInteract, StudentBehavior student)
    {
        currentInteractionStudent = student;
        Vector3 posToGo = student.transform.position;
        // Candidate spots are 2 units to either side of the student on x, and the nearer one wins,
        // with ties going to leftPos. Example: teacher at x 0, student at x 5 gives leftPos 7
        // (distance 7) and rightPos 3 (distance 3), so the teacher walks to x 3.
        var leftPos = posToGo;
        Vector3 rightPos = posToGo;
        leftPos.x += 2;
        rightPos.x -= 2;

        print($"Viejo:{posToGo.x} nuevo:{leftPos.x}");

        var leftDis = Vector3.Distance(transform.position, leftPos);
        var rightDis = Vector3.Distance(transform.position, rightPos);

        if (rightDis < leftDis)
        {
            posToGo = rightPos;
        }
        else
        {
            posToGo = leftPos;
        }

        playerAgentMovement.Movement(posToGo);

        if(numberToInteract == InteractionTeacherType.Call)
        {
            // For a call, the teacher faces the student's parent rather than the student.
            playerFlip.LookAt(student.parent.transform.position);

            // The lambda captures the chosen posToGo, and arrival within 1.5 units counts as
            // reached.
            DelayUntil.Start(() => Vector3.Distance(transform.position, posToGo) <= 1.5f, () => InteractionWithParent(), this);
            
        }
        else if(numberToInteract == InteractionTeacherType.Talkk)
        {
            playerFlip.LookAt(student.transform.position);

            DelayUntil.Start(() => Vector3.Distance(transform.position, posToGo) <= 1.5f, () => InteractionWithReclutedChildren(), this);
        }
    }

    private void InteractionWithParent()
    {
        StartCoroutine(InteractionTimes());
        if (InteractionHappens != null)
        {
            InteractionHappens();
        }
    }
    /// <summary>
    /// Setting canMove false makes the next Update stop the agent. Nothing here sets it back, so
    /// MovementActivated or CanMove has to re-enable walking. The bubble grows over 0.5 seconds,
    /// stays for 5 seconds, then shrinks before the student is notified.
    /// </summary>
    IEnumerator InteractionTimes()
    {
        playerFlip.LookAt(currentInteractionStudent.parent.transform.position);

        canMove = false;
        animator.ChangeAnimation("Speak", true);
        LeanTween.scale(teachBubble.gameObject, new Vector3(1,1,1), .5f);
        yield return new WaitForSeconds(5);
        animator.DesactiveAnimations(); 
        LeanTween.scale(teachBubble.gameObject, new Vector3(0,0,0), .5f);        
        currentInteractionStudent.GetInteracted();
    }
    private void InteractionWithReclutedChildren()
    {
        StartCoroutine(InteractionTimeStudent());
        if (InteractionHappens != null)
        {
            InteractionHappens();
        }
    }

    /// <summary>
    /// Same timing as InteractionTimes, but the teacher faces the student instead of the parent.
    /// </summary>
    IEnumerator InteractionTimeStudent()
    {
        playerFlip.LookAt(currentInteractionStudent.transform.position);

        canMove = false;
        animator.ChangeAnimation("Speak", true);
        LeanTween.scale(teachBubble.gameObject, new Vector3(1, 1, 1), .5f);
        yield return new WaitForSeconds(5);
        animator.DesactiveAnimations();
        LeanTween.scale(teachBubble.gameObject, new Vector3(0, 0, 0), .5f);
        currentInteractionStudent.GetInteracted();
    }

    #endregion

    #region Variable Management
    /// <summary>
    /// Only clears the class-entry flag; student counts and level persist across days.
    /// </summary>
    public void DayRestart()
    {
        hasEnteredClass = false;
    }

    /// <summary>
    /// Ends the NewStudent cooldown that starts each time a call is handled.
    /// </summary>
    private void OnActivationPause()
    {
        recentlyUsed = false;
    }

    public void MovementActivated(bool movement)
    {
        canMove = movement;
    }

    public bool CanMove
    {
        get
        {
            return canMove;
        }
        set
        {
            canMove = value;
        }
    }
    #endregion

    #region TEST
    /// <summary>
    /// Called every frame from Update, so the agent always reflects the current canMove.
    /// </summary>
    public void Movement()
    {
        if (!canMove)
        {
            playerAgentMovement.canMove = false;
            return;
        }
        playerAgentMovement.canMove = true;
    }

    /// <summary>
    /// Moves to local x -90 over 4 seconds, waits 2, moves to world x -100 over 4 seconds, waits 2,
    /// then appends itself again, repeating forever.
    /// </summary>
    private void LeanSeq()
    {
        LTSeq seq = LeanTween.sequence(true);

        seq.append(transform.LeanMoveLocalX(-90, 4));
        seq.append(2);
        seq.append(transform.LeanMoveX(-100, 4));
        seq.append(2);
        seq.append(() => LeanSeq());
    }

    /// <summary>
    /// Cleared by a false call so the self-repeating pulse ends at its next loop.
    /// </summary>
    private bool lookingForChildren;
    public void LookForChildrenSeq(bool active)
    {
        LTSeq seq = LeanTween.sequence(true);

        if (active == true)
        {
            lookingForChildren = true;
            // Each loop pulses between scale 1 and 0.9 over half a second per step, then calls
            // itself again while lookingForChildren is still true.
            seq.append(LeanTween.scale(lookForChildren.gameObject, new Vector3(1f, 1f, 1f), .5f));
            seq.append(LeanTween.scale(lookForChildren.gameObject, new Vector3(.9f, .9f, .9f), .5f));
            seq.append(() => { if (lookingForChildren) LookForChildrenSeq(true); });
        }
        else if (active == false)
        {
            lookingForChildren = false;
            // Cancels the bubble's running tweens first so a pending pulse cannot scale it back up
            // after the snap to zero.
            LeanTween.cancel(lookForChildren.gameObject);
            seq.append(LeanTween.scale(lookForChildren.gameObject, new Vector3(0, 0, 0), 0));
            // The looping sequence started by an earlier true call stops at its next repeat, and
            // its pending scales are cancelled above.
            seq.timeScale = 1;
        }

    }
    #endregion

    #region DelayCalls

    readonly DelayCallForFrames WaitForFrames = new DelayCallForFrames();
    readonly DelayCall DelayedCall = new DelayCall();

    #endregion

    /// <summary>
    /// VariableManagement runs before Movement in each frame.
    /// </summary>
    private void Update()
    {
        VariableManagement();
        Movement();
    }
}
