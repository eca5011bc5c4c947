/*
 * Runs one classroom door: a teacher who arrives with students is seated, slot images show who is
 * in the room, and a per-frame timer turns elapsed class time into experience until the class ends
 * and everyone is released. CurrentTeacher records the teacher and schedules ClassToEnter half a
 * second later. ClassToEnter calls ClassroomFilled only while the player is close, and that method
 * opens a day class, seats one more student, pairs pupils or opens a night class. Update drives
 * TimerExperienceController, which ends the class through EmptyClassRoom once classTime reaches
 * zero. Initializate must run first, because ClassroomFilled and EmptyClassRoom use the UI and
 * avatar managers it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Cinemachine;

public class ClassRoomController : InteractuableObjectBase
{
    public UnityAction StopClass;
    /// <summary>
    /// Raised from ClassToEnter with this classroom each time the teacher's entry runs while the
    /// player is close.
    /// </summary>
    public UnityAction<ClassRoomController> OnEnterClass;
    /// <summary>
    /// Raised once a day class has been opened in ClassroomFilled.
    /// </summary>
    public UnityAction GirlsInClass;

    private bool inTutorial = false;
    private bool cannotEnter = false;

    /// <summary>
    /// Set when a day or night class opens and cleared by EmptyClassRoom; the timer only counts
    /// down while it is set.
    /// </summary>
    [SerializeField] private bool inClass;

    /// <summary>
    /// On a day class this is replaced by the list that the teacher's Students property returns.
    /// </summary>
    [SerializeField] private List<StudentBehavior> studentsInRoom = new List<StudentBehavior>();

    /// <summary>
    /// The teacher face and slot arrays are indexed by the Teachers value, and the loops use
    /// currentTeacherFace.Length for both, so they need matching lengths.
    /// </summary>
    [SerializeField] private Image[] currentTeacherSlot;
    [SerializeField] private Image[] currentTeacherFace;
    /// <summary>
    /// The four student image arrays are indexed in parallel by seat position and looped by
    /// studentsSlots.Length, so each needs at least that many entries.
    /// </summary>
    [SerializeField] private Image[] studentsSlots;
    [SerializeField] private Image[] occupiedSlot;
    [SerializeField] private Image[] pupilSlot;
    [SerializeField] private Image[] occupiedPupilSlot;

    private bool currentClassroom;
    /// <summary>
    /// Seated count: TimerExperienceController refreshes it from studentsInRoom.Count every frame,
    /// and ClassroomFilled compares it with AvailableStudentsToTeach to choose a branch.
    /// </summary>
    private int studentCounter;
    private BoxCollider collider;
    private AvatarManager avatarManager;
    private UIManagerChapter5 uIManager;

    /// <summary>
    /// Remaining class time; opening a day class resets it from classTimeController.
    /// </summary>
    private float classTime;
    private float classTimeController;

    /// <summary>
    /// Selects which teacher face and slot images are lit, and is passed to the teacher's
    /// CurrentTeacherNumber.
    /// </summary>
    private Teachers currentTeacherInClassroom;
    public bool IsDayClass { get; set; }
    public bool IsNightClass { get; set; }

    public TeacherBehavior CurrentTeacherInRoom { get; set; }

    /// <summary>
    /// Elapsed class seconds, halved into XP each frame and reset to zero when a day class empties.
    /// </summary>
    private float pointPerSecond;
    private int numberNeeded;

    private RoomType roomType;

    protected override void Awake()
    {
        base.Awake();
        // Cached for CanInteractWith, which toggles it to lock or unlock the door.
        collider = GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Marks the object as a classroom interactable that needs an icon, and hides every slot and
    /// teacher image so the room starts empty.
    /// </summary>
    public void Initializate(AvatarManager avatarManager, UIManagerChapter5 uIManager)
    {
        this.uIManager = uIManager;
        this.avatarManager = avatarManager;
        actionObject = ActionsObjectsInteractuable.Classroom;
        isNeedIcon = true;

        for (int i = 0; i < studentsSlots.Length; i++)
        {
            studentsSlots[i].enabled = false;
            occupiedSlot[i].enabled = false;
            pupilSlot[i].enabled = false;
            occupiedPupilSlot[i].enabled = false;
        }

        for (int i = 0; i < currentTeacherFace.Length; i++)
        {
            currentTeacherFace[i].enabled = false;
            currentTeacherSlot[i].enabled = false;
        }

        studentCounter = 0;
    }

    public void CurrentTeacher(TeacherBehavior teach)
    {
        // Only the first teacher is kept; a later call with another teacher does not replace it
        // until EmptyClassRoom clears the field on a day class.
        if (CurrentTeacherInRoom == null) CurrentTeacherInRoom = teach;

        // Entry is scheduled for a teacher who has not yet taught a class and has at least one
        // active student, or on a night class for a teacher with no students.
        if (!CurrentTeacherInRoom.HasEnteredClass && CurrentTeacherInRoom.ActiveStudents > 0)
        {
            // Invoke finds the method by name, so renaming ClassToEnter makes this call do
            // nothing.
            Invoke("ClassToEnter", 0.5f);
        }
        else if (IsNightClass && !CurrentTeacherInRoom.HasStudents)
        {
            Invoke("ClassToEnter", 0.5f);
        }
    }

    public void ClassToEnter()
    {
        // Returns early if no teacher is assigned, for example when a day class was emptied during
        // the half-second delay.
        if (CurrentTeacherInRoom == null) return;

        // Before a class opens, tells the teacher which teacher slot this room uses.
        if (!inClass) CurrentTeacherInRoom.CurrentTeacherNumber(currentTeacherInClassroom);

        if (playerClose)
        {
            OnEnterClass?.Invoke(this);
        }

        // All five teacher cases do the same thing: fill the room only while the player is close.
        // A value outside them does nothing.
        switch (currentTeacherInClassroom)
        {
            case Teachers.Teacher1:
                if (playerClose)
                {
                    ClassroomFilled();
                }
                break;
            case Teachers.Teacher2:
                if (playerClose)
                {
                    ClassroomFilled();
                }
                break;
            case Teachers.Teacher3:
                if (playerClose)
                {
                    ClassroomFilled();
                }
                break;
            case Teachers.Teacher4:
                if (playerClose)
                {
                    ClassroomFilled();
                }
                break;
            case Teachers.Teacher5:
                if (playerClose)
                {
                    ClassroomFilled();
                }
                break;
        }
    }

    public RoomType RoomType { get => roomType; set => roomType = value; }
    public float ClassTimeController { get => classTimeController; set => classTimeController = value; }

    /// <summary>
    /// Overwrites the remaining time directly; opening a day class replaces it again with
    /// ClassTimeController.
    /// </summary>
    public void ClassTime(float time)
    {
        classTime = time;
    }

    public void InTutorial(bool inTuto)
    {
        inTutorial = inTuto;
    }

    public void CanInteractWith(bool enabled)
    {
        collider.enabled = enabled;
    }

    private void ClassroomFilled()
    {
        // XP restarts at zero on each entry; EmptyClassRoom later adds currentXp to
        // baseExperience.
        CurrentTeacherInRoom.ExperienceManager.currentXp = 0;
        uIManager.GoToSchoolCanvas(false);
        uIManager.UpdateChildrenUI(false, CurrentTeacherInRoom.ActiveStudents);

        // Opening a day class: seats the whole group, lights one empty slot per seat of capacity,
        // one occupied slot per student and a pupil slot for each student who can teach, then
        // schedules ChangingCharacterOnClass after 7 seconds.
        if (!inClass && IsDayClass)
        {
            SoundManager.PlaySoundByName("Door_Close", false);

            currentClassroom = true;
            classTime = classTimeController;
            CurrentTeacherInRoom.TurnBody(false);
            studentsInRoom = CurrentTeacherInRoom.Students;

            // MaxCapacityStudents must not exceed studentsSlots.Length.
            for (int i = 0; i < CurrentTeacherInRoom.MaxCapacityStudents; i++)
            {
                studentsSlots[i].enabled = true;
            }

            for (int i = 0; i < studentsInRoom.Count; i++)
            {
                studentsInRoom[i].TurnStudent(false);
                studentsInRoom[i].IsFollowing = false;
                studentsInRoom[i].CanMove(false);

                occupiedSlot[i].enabled = true;

                if (studentsInRoom[i].CanTeach)
                {
                    pupilSlot[i].enabled = true;
                }
            }

            currentTeacherFace[(int)currentTeacherInClassroom].enabled = true;
            currentTeacherSlot[(int)currentTeacherInClassroom].enabled = true;

            CurrentTeacherInRoom.CanMove = false;
            // With 3 students and AvailableStudentsToTeach of 5, this gives 3, so the next entry
            // takes the branch that seats one more student.
            studentCounter = CurrentTeacherInRoom.Students.ToArray().Length;

            Invoke("ChangingCharacterOnClass", 7f);
            inClass = true;

            GirlsInClass?.Invoke();
        }
        else if (inClass && studentCounter < CurrentTeacherInRoom.AvailableStudentsToTeach)
        {
            // Class running with room for more: seats the teacher's first remaining student and
            // takes them off the teacher's list, one student per entry.
            SoundManager.PlaySoundByName("Door_Close", false);

            studentsInRoom.Add(CurrentTeacherInRoom.Students[0]);
            CurrentTeacherInRoom.Students[0].TurnStudent(false);
            CurrentTeacherInRoom.Students[0].IsFollowing = false;
            CurrentTeacherInRoom.Students[0].CanMove(false);

            // Lights the occupied slots for every seated student, which covers the newly added
            // index.
            for (int i = 0; i < studentsInRoom.Count; i++)
            {
                occupiedSlot[i].enabled = true;
            }
            CurrentTeacherInRoom.Students.Remove(CurrentTeacherInRoom.Students[0]);
        }
        else if (inClass && studentCounter >= 8 || inClass && studentCounter == CurrentTeacherInRoom.AvailableStudentsToTeach)
        {
            // Class full, either 8 or more seated or exactly the teacher's limit: each seated
            // student who can teach, and whose matching teacher-list entry has no pupils, takes
            // the teacher's first remaining student as a pupil and lights the pupil slot.
            SoundManager.PlaySoundByName("Door_Close", false);
            for (int i = 0; i < studentsInRoom.Count; i++)
            {
                if (studentsInRoom[i].CanTeach && CurrentTeacherInRoom.Students[i].NumberOfPupils == 0)
                {
                    studentsInRoom.Add(CurrentTeacherInRoom.Students[0]);
                    // Fades the new pupil to transparent over one second; the pupil is shown
                    // through the seated student's pupil slot.
                    CurrentTeacherInRoom.Students[0].gameObject.LeanAlpha(0f, 1f);
                    CurrentTeacherInRoom.Students[0].TurnStudent(false);
                    CurrentTeacherInRoom.Students[0].IsFollowing = false;
                    CurrentTeacherInRoom.Students[0].CanMove(false);
                    occupiedPupilSlot[i].enabled = true;
                    studentsInRoom[i].Pupil = CurrentTeacherInRoom.Students[0];

                    studentsInRoom[i].TurnOnPupil();
                    CurrentTeacherInRoom.Students.Remove(CurrentTeacherInRoom.Students[0]);
                }
            }
        }
        else if (IsNightClass && !CurrentTeacherInRoom.HasStudents) // If is night class, and the teacher hasnt students
        {
            // Night class: the teacher enters alone, and this call is paired with
            // NightClassTeachers(true) when the room empties.
            Debug.Log("Entra clase noc");
            CurrentTeacherInRoom.TurnBody(false);
            inClass = true;
            SoundManager.PlaySoundByName("Door_Close", false);

            avatarManager.NightClassTeachers(false);
        }
    }

    /// <summary>
    /// Callers need a teacher assigned; ClassRoomManager checks this before calling RestartDay.
    /// </summary>
    public void EmptyClassRoom()
    {
        SoundManager.PlaySoundByName("Door_Close", false);

        // Feedback is shown first because the day path clears CurrentTeacherInRoom further down.
        uIManager.CanvasFeedback(CurrentTeacherInRoom, (int)CurrentTeacherInRoom.currentLevel);
        if (!IsNightClass)
        {
            inClass = false;
            CurrentTeacherInRoom.CanMove = true;
            // Adds the XP earned in this class to the teacher's base experience; for example, 30
            // seconds of class adds 15.
            CurrentTeacherInRoom.ExperienceManager.baseExperience += CurrentTeacherInRoom.ExperienceManager.currentXp;
            pointPerSecond = 0;

            // Occupied slots are not cleared here; they are only turned off below when the timer
            // has run out.
            for (int i = 0; i < studentsSlots.Length; i++)
            {
                studentsSlots[i].enabled = false;
                pupilSlot[i].enabled = false;
            }

            for (int i = 0; i < currentTeacherFace.Length; i++)
            {
                currentTeacherFace[i].enabled = false;
                currentTeacherSlot[i].enabled = false;
            }

            // Students are only released if the class time has run out; an early end, such as
            // RestartDay with time left, skips this loop.
            if (classTime <= 0)
            {
                for (int i = 0; i < studentsInRoom.Count; i++)
                {
                    studentsInRoom[i].TurnStudent(true);
                    studentsInRoom[i].Pupil = null;
                    studentsInRoom[i].StopFollowing();
                    // Adds each student's class XP to TotalXP, as was done for the teacher above.
                    studentsInRoom[i].TotalXP += studentsInRoom[i].StudentCurrentXP;
                    studentsInRoom[i].TurnParent(false);
                    studentsInRoom[i].AlreadyStudied = true;
                    // The coroutine runs on this controller, so deactivating this classroom's
                    // object stops it.
                    StartCoroutine(studentsInRoom[i].MoveWhenOverClass());

                    if (!studentsInRoom[i].BoxCollider.enabled)
                    {
                        studentsInRoom[i].BoxCollider.enabled = true;
                    }

                    occupiedSlot[i].enabled = false;
                    occupiedPupilSlot[i].enabled = false;
                }
            }

            // Marks the teacher as having taught, which turns off the first entry condition in
            // CurrentTeacher and stops ChangingCharacterOnClass from acting.
            CurrentTeacherInRoom.HasEnteredClass = true;
            CurrentTeacherInRoom.Students.Clear();
            CurrentTeacherInRoom.Followable.CleanAll();
            CurrentTeacherInRoom.ActiveStudents = 0;
            CurrentTeacherInRoom.TurnBody(true);
            // Frees the room so CurrentTeacher can accept a new teacher.
            CurrentTeacherInRoom = null;

            studentCounter = 0;
            currentClassroom = false;
        }
        else if (IsNightClass)
        {
            // Night path: the teacher stays assigned, and only the teacher body and the
            // night-class avatars are restored.
            Debug.Log("empty classroom night");

            inClass = false;
            CurrentTeacherInRoom.TurnBody(true);
            avatarManager.NightClassTeachers(true);
            avatarManager.TeachersSlotManagement();
        }
    }

    public override void OnIsNear(bool isNear)
    {
        base.OnIsNear(isNear);

    }

    private void ClassFinishTimer()
    {
        // Fires on the first frame on which the remaining time reaches zero or drops below it.
        if (classTime <= 0)
        {
            EmptyClassRoom();
        }
    }

    public void RestartDay()
    {
        // Ends the class whatever time is left; students are only released if classTime is already
        // at or below zero.
        EmptyClassRoom();
    }

    /// <summary>
    /// Called every frame. XP is elapsed seconds times 0.5, so 10 seconds of class gives 5 XP, to
    /// the teacher and to each student in the room.
    /// </summary>
    public void TimerExperienceController()
    {
        // Nothing accrues outside a class, but studentCounter below is still refreshed every
        // frame.
        if (inClass)
        {
            classTime -= Time.deltaTime;

            pointPerSecond += Time.deltaTime;
            // XP is recomputed from the total elapsed time, not added per frame, so truncation
            // never builds up: 0.9 s gives 0 and 2.4 s gives 1.
            CurrentTeacherInRoom.ExperienceManager.currentXp = (int)(pointPerSecond * 0.5f);
            for (int i = 0; i < studentsInRoom.Count; i++)
                studentsInRoom[i].StudentCurrentXP = CurrentTeacherInRoom.ExperienceManager.currentXp;

            // Checks the banked baseExperience, not this class's currentXp, so XP from this class
            // only counts toward a level after EmptyClassRoom adds it.
            if (CurrentTeacherInRoom.ExperienceManager.baseExperience >= CurrentTeacherInRoom.ExperienceManager.experienceLeft)
            {
                CurrentTeacherInRoom.LevelUp();
            }

            // Runs after the XP update so that the last frame's XP is included before
            // EmptyClassRoom adds it to the totals.
            ClassFinishTimer();
        }

        studentCounter = studentsInRoom.Count;
    }

    public void ActiveFollowersManager(int qtyStudents, StudentBehavior[] student)
    {
        // For each of the teacher's students who is not following, subtracts qtyStudents from the
        // Followable of the matching entry in the student array, which must be at least as long as
        // the teacher's list.
        for (int i = 0; i < CurrentTeacherInRoom.Students.Count; i++)
        {
            if (student[i].TryGetComponent(out Followable follow) && !CurrentTeacherInRoom.Students[i].IsFollowing)
            {
                follow.activeFollowers -= qtyStudents;
                Debug.Log("Entra aqui " + qtyStudents);
            }
        }
    }

    private void ChangingCharacterOnClass()
    {
        // Runs 7 seconds after a day class opens; it acts only if the teacher is still seated and
        // has not finished a class.
        if (CurrentTeacherInRoom && !CurrentTeacherInRoom.CanMove && !CurrentTeacherInRoom.HasEnteredClass)
        {
            avatarManager.AutoChange();
            CurrentTeacherInRoom.TurnBody(false);
        }
    }

    protected override void Update()
    {
        // The base update runs first, then the class timer, once per frame.
        base.Update();
        TimerExperienceController();
    }
}
