/*
 * Drives one student through being asked, answering, following and promotion. A click runs
 * GetInteracted, which starts the accept or refuse bubble through ParentBehavior and ResponseUI,
 * then runs the current state's setup. When a NotRecluted student accepts, its parent walks away.
 * Two seconds after the bubble closes, Update switches the student to the Student state. Every
 * frame, Update checks for promotion to Mentor and writes the state and studentsNeeded back into
 * studentSettings, which Awake reads the starting state from, so that settings object carries
 * state between instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

public class StudentBehavior : InteractuableObjectBase
{
    #region Variables
    /// <summary>
    /// Shared settings: Awake reads the starting state from student, and Update overwrites student
    /// and studentQuantityNeed every frame.
    /// </summary>
    public StudentSettings studentSettings;
    [HideInInspector]
    public StudentConfig studentConfig;

    /// <summary>
    /// Raised once per instance, the first time ChangeStudentState runs in the Student state.
    /// </summary>
    public UnityAction<StudentBehavior> StudentRecluted;
    public Action<StudentBehavior> OnInteractedWith;
    public UnityAction<bool> ActiveMovement;
    public UnityAction AddedStudent;

    [SerializeField] private ExperienceManagement experienceManagement;

    [SerializeField] private bool isFollowing;
    [SerializeField] private bool isAsked;
    [SerializeField] private bool alreadyStudied;
    private bool canMove;
    private bool canTeach;
    /// <summary>
    /// Latch so StudentRecluted fires only on the first Student-state interaction; nothing in this
    /// class clears it.
    /// </summary>
    private bool timesClickChecker;
    /// <summary>
    /// Set by ResponseUI after an accepted answer; the next Update consumes it to switch the state
    /// to Student and clears it.
    /// </summary>
    private bool callTheFollower;
    /// <summary>
    /// Recomputed every frame by StudentStateConfiguration as the inverse of isAsked, so values set
    /// elsewhere last only until the next Update.
    /// </summary>
    [SerializeField] private bool canStudy;
    [SerializeField] private bool isGoingToAccept;
    private int xpToLvl;
    private int totalXp;

    private int studentCurrentXp;
    private int totalStudents;
    private int numberOfPupils;
    [SerializeField] private int studentsNeeded;

    [SerializeField] private Image positiveResponse;
    [SerializeField] private Image negativeResponse;
    [SerializeField]
    private Image[] speak;

    private StudentState currentStudentState;
    private Puppet2D.Puppet2D_GlobalControl global;
    private NavMeshAgent navMeshAgent;
    [SerializeField] private BoxCollider boxCollider;
    private Follower follower;
    private StudentBehavior pupil;
    private Fade fade;

    [SerializeField] private Transform pointToMove;
    public Transform pointToSpeak;
    public bool IsAccompanied { get; set; }
    [SerializeField] private GameObject studentBody;
    public GameObject parent;
    #endregion

    #region HighLevel Getters Setters
    public void TurnStudent(bool active)
    {
        studentBody.SetActive(active);
    }

    public void TurnParent(bool active)
    {
        parent.gameObject.SetActive(active);
    }

    public void CanMove(bool active)
    {
        canMove = active;
    }
    public bool CanTeach { get => canTeach; set => canTeach = value; }
    public bool AlreadyStudied { get => alreadyStudied; set => alreadyStudied = value; }
    public bool IsFollowing { get => isFollowing; set => isFollowing = value; }
    public bool IsAsked { get => isAsked; set => isAsked = value; }
    public bool CanStudy { get => canStudy; }
    public bool IsGoingToAccept { get => isGoingToAccept; set => isGoingToAccept = value; }
    public int NumberOfPupils { get => numberOfPupils; }
    public int TotalXP { get => totalXp; set => totalXp = value; }
    public int StudentCurrentXP { get => studentCurrentXp; set => studentCurrentXp = value; }
    public int XpToLvl { get => xpToLvl; set => xpToLvl = value; }
    public int StudentNeeded { get => studentsNeeded; set => studentsNeeded = value; }
    public int TotalStudents { get => totalStudents; set => totalStudents = value; }
    public NavMeshAgent NavMesh { get => navMeshAgent; set => navMeshAgent = value; }
    public StudentBehavior Pupil { get => pupil; set => pupil = value; }

    public StudentState CurrentStudentState { get => currentStudentState; }

    public BoxCollider BoxCollider => boxCollider;

    public GameObject Parent => parent;

    #endregion

    #region Unity Methods
    /// <summary>
    /// Caches components and shrinks the response and speak bubbles to zero over 0.1 s so they
    /// start hidden; positiveResponse, negativeResponse and every speak entry must be assigned.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        global = GetComponentInChildren<Puppet2D.Puppet2D_GlobalControl>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        boxCollider = GetComponent<BoxCollider>();
        follower = GetComponent<Follower>();

        studentConfig = new StudentConfig();
        // The starting state comes from the shared settings, which Update keeps current, so a
        // student created later resumes the last written state.
        currentStudentState = studentSettings.student;
        this.experienceManagement = new ExperienceManagement();

        LeanTween.scale(positiveResponse.gameObject, new Vector3(0f, 0f, 0f), 0.1f);
        LeanTween.scale(negativeResponse.gameObject, new Vector3(0f, 0f, 0f), 0.1f);

        for(int i = 0; i < speak.Length;i++)
        {
            LeanTween.scale(speak[i].gameObject, new Vector3(0f, 0f, 0f), 0.1f);
        }
    }

    /// <summary>
    /// Resets pupil and XP for a fresh use, marks the student as accompanied, builds the radial
    /// fade for this object and tags it as a student for interaction.
    /// </summary>
    public void Initialize()
    {
        this.pupil = null;
        this.totalXp = 0;
        IsAccompanied = true;
        fade = new Fade(this.gameObject, new string[] { "_radialFadeScreen" });
        this.actionObject = ActionsObjectsInteractuable.Student;
    }

    #endregion

    /// <summary>
    /// Runs the current state's setup; NotRecluted does nothing here because its outcome is handled
    /// by ParentBehavior and ResponseUI.
    /// </summary>
    public void ChangeStudentState()
    {
        switch (currentStudentState)
        {
            case StudentState.Student:
                StudentStateBehavior();
                if (!timesClickChecker)
                {
                    if (StudentRecluted != null)
                    {
                        StudentRecluted(this);
                    }
                   
                    timesClickChecker = true;
                }

                break;
            case StudentState.Mentor:
                MentorStateBehavior();
                break;
            case StudentState.NotRecluted:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Ignored while a question is pending. ParentBehavior must run before isAsked is set, because
    /// it only starts a response while isAsked is still false.
    /// </summary>
    public void GetInteracted()
    {
        if (!isAsked)
        {
            ParentBehavior();

            this.isAsked = true;
            ChangeStudentState();

            if (this.OnInteractedWith != null)
                this.OnInteractedWith(this);
        }
    }

    /// <summary>
    /// Re-opens questioning only when studentConfig holds NotRecluted; studentConfig.studentState
    /// is written only by GainXp in this class, so it can differ from currentStudentState.
    /// </summary>
    public void OnAskAgain()
    {
        if (studentConfig.studentState == StudentState.NotRecluted)
            this.isAsked = false;
    }

    /// <summary>
    /// Runs every Update. NavMeshAgent treats a lower avoidancePriority as more important, so a
    /// following student (11) gives way to a non-following one (8).
    /// </summary>
    private void StudentStateConfiguration()
    {
        if (!isAsked)
        {
            canStudy = true;
        }
        else
        {
            canStudy = false;
        }

        if (this.isFollowing)
        {
            this.navMeshAgent.avoidancePriority = 11;
        }
        else
        {
            this.navMeshAgent.avoidancePriority = 8;
        }

    }

    /// <summary>
    /// Runs every frame. Promotion needs totalXp strictly above xpToLvl: with xpToLvl 100, 100
    /// stays Student and 101 becomes Mentor. With xpToLvl left at 0, any positive totalXp promotes,
    /// and nothing here demotes.
    /// </summary>
    private void GainXp()
    {
        if (totalXp > xpToLvl)
        {
            canTeach = true;
            studentConfig.studentState = currentStudentState = StudentState.Mentor;
        }
    }

    /// <summary>
    /// Acts only when isFollowing is already false, stopping the follower and clearing its
    /// nearToPlayer flag.
    /// </summary>
    public void StopFollowing()
    {
        if (!this.isFollowing)
        {
            follower.StopFollow();
            follower.nearToPlayer = false;
        }
    }
    /// <summary>
    /// A student who has already studied can neither move nor study; otherwise both are allowed.
    /// canStudy is overwritten again by the next Update.
    /// </summary>
    private void StudentStateBehavior()
    {
        if (!alreadyStudied)
        {
            canMove = true;
            canStudy = true;
        }
        else
        {
            canMove = false;
            canStudy = false;
        }
    }

    /// <summary>
    /// Mentors can always teach; movement and avoidance priority follow the same rules as for
    /// students.
    /// </summary>
    private void MentorStateBehavior()
    {
        canTeach = true;

        if (!alreadyStudied)
        {
            canMove = true;
        }
        else
        {
            canMove = false;
        }

        if (this.isFollowing)
        {
            this.navMeshAgent.avoidancePriority = 11;
        }
        else
        {
            this.navMeshAgent.avoidancePriority = 8;
        }
    }

    /// <summary>
    /// Restores full alpha and shows the body. Only Student-state instances then lose their
    /// collider and tween to a fixed local point over 4 s, hiding at the end; Mentor and
    /// NotRecluted instances stay where they are.
    /// </summary>
    public void DayRestart()
    {
        this.gameObject.LeanAlpha(1f, 1f);

        TurnStudent(true);
        if (currentStudentState == StudentState.Student)
        {
            this.boxCollider.enabled = false;
            LeanTween.moveLocal(this.gameObject, new Vector3(-119.8f, 601.63f, 0f), 4f).setOnComplete(() =>
            {
                TurnStudent(false);
            });
        }
    }

    /// <summary>
    /// Coroutine: moves toward pointToMove, which needs a Followable, for 3 s. It then starts the
    /// fade-out, hides the body, stops following and disables the collider so the student can't be
    /// clicked again.
    /// </summary>
    public IEnumerator MoveWhenOverClass()
    {
        LeanTween.moveLocal(this.gameObject, pointToMove.position, 3f);
        follower.StartFollow(pointToMove.GetComponent<Followable>(), null);

        yield return new WaitForSeconds(3f);

        this.gameObject.LeanAlpha(0f, 1f);
        TurnStudent(false);
        follower.StopFollow();
        this.boxCollider.enabled = false;
    }

    /// <summary>
    /// With no pupil assigned the count resets to 0; otherwise each call adds one, so the count
    /// reflects calls, not distinct pupils.
    /// </summary>
    public void TurnOnPupil()
    {
        if (this.pupil == null)
        {
            numberOfPupils = 0;
        }
        else
        {
            numberOfPupils++;
        }
    }

    public void TurnOffPupil()
    {

    }

    /// <summary>
    /// Does nothing once asked. An accepting NotRecluted student also raises AddedStudent at once,
    /// before the 3 s response bubble finishes.
    /// </summary>
    public void ParentBehavior()
    {
        if (isGoingToAccept && !isAsked)
        {
            StartCoroutine(ResponseUI(true));
            if(this.currentStudentState == StudentState.NotRecluted)
            {
                if(this.AddedStudent != null)
                {
                    AddedStudent.Invoke();
                }
            }
        }
        else if (!isGoingToAccept && !isAsked)
        {
            StartCoroutine(ResponseUI(false));
        }
    }

    /// <summary>
    /// Hides the first speak bubble, so speak needs at least one entry. A NotRecluted refusal shows
    /// the negative bubble for 3 s, then re-allows asking, re-enables the collider and restores
    /// movement. An acceptance shows the positive bubble for 3 s, sends the parent away and sets
    /// callTheFollower 2 s later. In other states only acceptance shows a bubble.
    /// </summary>
    public IEnumerator ResponseUI(bool accept)
    {
        LeanTween.scale(speak[0].gameObject, new Vector3(0f, 0f, 0f), 0.1f);

        if(this.currentStudentState == StudentState.NotRecluted)
        {
            if (!accept)
            {
                LeanTween.scale(negativeResponse.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
                parent.GetComponent<AnimatorAI>().ChangeAnimation("Speak", false, true);

                yield return new WaitForSeconds(3f);

                LeanTween.scale(negativeResponse.gameObject, new Vector3(0f, 0f, 0f), 0.5f);
                parent.GetComponent<AnimatorAI>().DeactiveAnimations();
                this.isAsked = false;
                boxCollider.enabled = true;
                ActivateMovement();
            }
            else if (accept)
            {
                LeanTween.scale(positiveResponse.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
                parent.GetComponent<AnimatorAI>().ChangeAnimation("Speak", false, true);

                yield return new WaitForSeconds(3f);

                LeanTween.scale(positiveResponse.gameObject, new Vector3(0f, 0f, 0f), 0.5f);
                parent.GetComponent<AnimatorAI>().DeactiveAnimations();
                WalkAway();
                // The parent is leaving, so the student is no longer accompanied.
                IsAccompanied = false;

                yield return new WaitForSeconds(2f);

                this.callTheFollower = true;
            }
        }
        else
        {        
            if (accept)
            {
                LeanTween.scale(positiveResponse.gameObject, new Vector3(1f, 1f, 1f), 0.5f);

                yield return new WaitForSeconds(3f);

                LeanTween.scale(positiveResponse.gameObject, new Vector3(0f, 0f, 0f), 0.5f);

                yield return new WaitForSeconds(2f);

                this.callTheFollower = true;
            }
        }      
    }

    /// <summary>
    /// Raises the parent's avoidancePriority to 20 so it yields to other agents while leaving. It
    /// also flips the puppet's facing and tweens the parent along local X for 4 s.
    /// </summary>
    private void WalkAway()
    {
        this.parent.GetComponentInChildren<NavMeshAgent>().avoidancePriority = 20;
        this.parent.LeanMoveLocalX(14.28f, 4f);
        parent.GetComponent<AnimatorAI>().ChangeAnimation("Walk", false, true);
        if (parent.GetComponent<Puppet2D.Puppet2D_GlobalControl>().flip)
        {
            parent.GetComponent<Puppet2D.Puppet2D_GlobalControl>().flip = false;
        }
        else
        {
            parent.GetComponent<Puppet2D.Puppet2D_GlobalControl>().flip = true;
        }

        // Invoke finds the method by name, so renaming DeactiveParent silently stops the parent
        // from being hidden; the delay matches the 4 s walk.
        Invoke("DeactiveParent", 4f);
    }

    private void DeactiveParent()
    {
        parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Listeners receive true when the student refuses and false when it accepts.
    /// </summary>
    private void ActivateMovement()
    {
        if (!isGoingToAccept)
        {
            if(this.ActiveMovement != null)
            {
                this.ActiveMovement(true);
            }
        }
        else
        {
            if (this.ActiveMovement != null)
            {
                this.ActiveMovement(false);
            }
        }
    }

    /// <summary>
    /// Order matters: promotion is checked first, then the per-frame configuration, then the
    /// pending switch to Student. The resulting state is written to the shared settings last.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        GainXp();
        StudentStateConfiguration();

        if(this.callTheFollower)
        {
            this.currentStudentState = StudentState.Student;
            this.callTheFollower = false;
        }

        studentSettings.studentQuantityNeed = this.studentsNeeded;
        studentSettings.student = this.currentStudentState;
    }
}
