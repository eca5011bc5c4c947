/*
 * Shows the pre-placed entities in a shelter room that stand for the citizens taken in there. It
 * persists which ones are shown as index lists in SaveManager, for the orphanage or the refuge.
 * Init hides everything and restores the saved indexes. Add marks a free entity with a matching
 * id, saves and reshows the list, and reports the new count through the Info callback. DoorType
 * must be set before Init, because it picks the saved list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoomEntity
{
    public GameObject entity;
    public CitizenID id;
    public bool Active { get; set; }
}

public class Room : MonoBehaviour
{
    public List<RoomEntity> folk = new List<RoomEntity>();

    public DoorType DoorType { get; set; }

    private SaveManager saveManager;
    private event Action<DoorType, int> Info;

    private readonly List<int> Indexes = new List<int>();

    private int folkCount;
    private int added;

    private void Awake()
    {
        // Counted once here; entities added to folk later do not raise the limit that Add checks.
        folkCount = folk.Count;
    }

    public void Init(SaveManager saveManager, Action<DoorType, int> info)
    {
        this.saveManager = saveManager;
        Info += (d, i) => { info?.Invoke(d, i); };

        DeactiveFolk();
        switch (DoorType)
        {
            case DoorType.Orphanage:
                if (saveManager.Chapter4CurrentOrphans.IsNotNullOrEmpty(out var orphansIndexes))
                {
                    Indexes.AddRange(orphansIndexes);
                    added = ActiveFolk(orphansIndexes);
                }

                break;
            case DoorType.Refuge:
                if (saveManager.Chapter4CurrentHomeless.IsNotNullOrEmpty(out var homelessIndexes))
                {
                    Indexes.AddRange(homelessIndexes);
                    added = ActiveFolk(homelessIndexes);
                }

                break;
        }
    }

    public void DeInit()
    {
        Info = null;
    }

    public void Add(CitizenID id)
    {
        if (added < folkCount)
        {
            // If no inactive entity matches the id, Save returns the list unchanged, so the same
            // set is shown again and added stays as it was.
            added = ActiveFolk(Save(id));
            Info?.Invoke(DoorType, added);
        }
        else
        {
            Info?.Invoke(DoorType, 4);
        }
    }

    private int[] Save(CitizenID id)
    {
        // Takes the first unused entity with this id, so two citizens with the same id fill two
        // entities.
        int index = folk.FindIndex(e => e.id == id && !e.Active);

        if (index != -1)
        {
            Indexes.Add(index);
            folk[index].Active = true;

            switch (DoorType)
            {
                case DoorType.Orphanage:
                    saveManager.Chapter4CurrentOrphans = Indexes.ToArray();
                    break;
                case DoorType.Refuge:
                    saveManager.Chapter4CurrentHomeless = Indexes.ToArray();
                    break;
            }
        }

        return Indexes.ToArray();
    }

    /// <summary>
    /// Hides everything first, so exactly the given indexes end up shown, and returns their count.
    /// On an empty array it returns 0 without touching anything.
    /// </summary>
    private int ActiveFolk(int[] indexes)
    {
        if (indexes.Length == 0)
        {
            return 0;
        }

        DeactiveFolk();

        for (int i = 0; i < indexes.Length; i++)
        {
            RoomEntity obj = folk[indexes[i]];
            obj.entity.SetActive(true);
            obj.Active = true;
        }

        return indexes.Length;
    }

    private void DeactiveFolk()
    {
        for (int i = 0; i < folk.Count; i++)
        {
            if (folk[i].entity)
            {
                folk[i].entity.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets the index list and the Active flags, but leaves the entities shown and added
    /// unchanged.
    /// </summary>
    public void Stop()
    {
        Indexes.Clear();
        foreach (RoomEntity e in folk)
        {
            e.Active = false;
        }
    }
}
