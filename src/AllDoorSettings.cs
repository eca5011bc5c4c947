/*
 * Groups one DoorSettings value per door of the house into a single serializable object, so a
 * Unity component or asset holding it shows every door in the Inspector under a header per room.
 * Each field is named by the room the door leaves from and the room it leads to. Most doors have a
 * matching field for the opposite direction, such as doorToKitchen and doorKitchenToLiving.
 */
using UnityEngine;

/// <summary>
/// Without this attribute Unity does not serialize the nested fields. Renaming any field below
/// drops the value already stored for it in scenes or assets.
/// </summary>
[System.Serializable]
public class AllDoorSettings
{
    #region Living settings
    /// <summary>
    /// Living has two doors toward ExitLiving, left and right, while ExitLiving has a single door
    /// back, so the pairing by direction is not one-to-one here.
    /// </summary>
    [Header ("Living")]
    public DoorSettings doorLeftToExitLiving;
    public DoorSettings doorRightToExitLiving;
    public DoorSettings doorToMusic;
    public DoorSettings doorToKitchen;
    #endregion

    #region Kitchen Settings
    [Header("Kitchen")]
    public DoorSettings doorKitchenToLiving;
    public DoorSettings doorKitchenToHallway;
    public DoorSettings doorKitchenToDinner;
    #endregion

    #region Dinner
    [Header("Dinner")]
    public DoorSettings doorDinnerToKitchen;
    public DoorSettings doorDinnerToHallway;
    public DoorSettings doorDinnerToStairs;
    #endregion

    #region Music Settings
    [Header("Music")]
    public DoorSettings doorMusicToLiving;
    public DoorSettings doorMusicToHallway;
    #endregion

    #region Fencing
    [Header("Fencing")]
    public DoorSettings doorFencingToHallway;
    public DoorSettings doorFencingToStairs;
    #endregion

    #region Exit Living Setttings
    [Header("ExitLiving")]
    public DoorSettings doorExitLivingToLiving;
    public DoorSettings doorExitLivingToExitStable;
    #endregion

    #region Exit Stable Settings
    /// <summary>
    /// The lowercase l in doorExitStableToExitliving is part of the serialized name, so any code
    /// reading it must use that exact spelling.
    /// </summary>
    [Header("ExitStable")]
    public DoorSettings doorExitStableToExitliving;
    public DoorSettings doorExitStableToStable;
    #endregion

    #region Stable Settings
    [Header("Stable")]
    public DoorSettings doorStableToExitStable;
    #endregion

    #region Stairs Settings
    /// <summary>
    /// The two stair fields have no door prefix; they pair with upStairsLeftToStairs and
    /// upStairsRightToStairs in the UpStairs section.
    /// </summary>
    [Header("Stairs")]
    public DoorSettings stairsLeftToUpStairs;
    public DoorSettings stairsRightToUpStairs;
    public DoorSettings doorStairsToFencing;
    public DoorSettings doorStairsToDinner;
    public DoorSettings doorStairsToHallway;
    #endregion

    #region Hallway Settings
    [Header("Hallway")]
    public DoorSettings doorHallwayToFencing;
    public DoorSettings doorHallwayToMusic;
    public DoorSettings doorHallwayToStairs;
    public DoorSettings doorHallwayToKitchen;
    public DoorSettings doorHallwayToDinner;
    #endregion

    #region UpStairs Settings
    [Header("UpStairs")]
    public DoorSettings upStairsLeftToStairs;
    public DoorSettings upStairsRightToStairs;
    public DoorSettings doorUpStairsToUpHallway;
    #endregion

    #region UpHallway Settings
    [Header("UpHallway")]
    public DoorSettings doorUpHallwayToLecture;
    public DoorSettings doorUpHallwayToJeanneRoom;
    public DoorSettings doorUpHallwayToUpStairs;
    public DoorSettings doorUpHallwayToAudetRoom;
    public DoorSettings doorUpHallwayToStudio;
    #endregion

    #region JeanneRoom Settings
    [Header("JeanneRoom")]
    public DoorSettings doorJeanneRoomToUpHallway;
    #endregion

    #region Lecture Room Settings
    [Header("LectureRoom")]
    public DoorSettings doorLectureRoomToUpHallway;
    public DoorSettings doorLectureRoomToAttic;

    #endregion

    #region Attic
    [Header("Attic")]
    public DoorSettings doorAtticToLecture;
     #endregion

    #region AudetRoomSttings
    [Header("AudetRoom")]
    public DoorSettings doorAudetRoomToUpHallway;
     #endregion

    #region Studio Settings
    [Header("Studio")]
    public DoorSettings doorStudioToUpHallway;
    #endregion
}
