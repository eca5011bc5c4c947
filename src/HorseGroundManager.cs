/*
 * Keeps an endless strip of ground tiles. Child tiles are collected, given a speed and watched,
 * and each one reaching posXToAppear spawns the next tile distanceToInstantiate further along x. A
 * nonzero customSpeed wins over every passed-in speed. The stored overrideSpeed flag only controls
 * whether new tiles take the manager's speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseGroundManager : MonoBehaviour
{
    [SerializeField]
    List<HorseGroundController> grounds;
    [SerializeField]
    GameObject groundPrefab;

    [SerializeField]
    float distanceToInstantiate;
    [SerializeField]
    float customSpeed;
    int groundsAmount = 1;
    private float speed;
    private bool overrideSpeed;

    private void Awake()
    {
        HorseGroundController[] controllers = GetComponentsInChildren<HorseGroundController>();
        grounds = new List<HorseGroundController>(controllers);
        for (int i = 0; i < grounds.Count; i++)
        {
            grounds[i].OnGroundInPosition += OnGroundInPosition;
            if (customSpeed != 0)
                grounds[i].speed = customSpeed;
        }
        // Holds 0 until Initialize when no customSpeed is set.
        speed = customSpeed; 
    }

    public void Initialize(float speedToReach, bool overrideSpeed = false)
    {
        this.overrideSpeed = overrideSpeed;
        if(customSpeed == 0)
            speed = speedToReach ;
        else
            speed = customSpeed;


        HorseGroundController[] controllers = GetComponentsInChildren<HorseGroundController>();
        grounds = new List<HorseGroundController>(controllers);
        for (int i = 0; i < grounds.Count; i++)
        {
            grounds[i].pause = false;
            // A tile's inspector speed is kept; only zero speeds receive speedToReach.
            if(customSpeed == 0)
                if (grounds[i].speed == 0)
                    grounds[i].speed = speed;

            grounds[i].Initialize(false);
            grounds[i].OnGroundInPosition += OnGroundInPosition;

        }
    }
    public void StopAllGrounds()
    {
        grounds.Clear();

        HorseGroundController[] controllers = GetComponentsInChildren<HorseGroundController>();
        grounds = new List<HorseGroundController>(controllers);
        for (int i = 0; i < grounds.Count; i++)
        {
            grounds[i].pause = true;
        }
    }

    public void ResumeAllGrounds(float speedToReach)
    {
        grounds.Clear();
        HorseGroundController[] controllers = GetComponentsInChildren<HorseGroundController>();
        grounds = new List<HorseGroundController>(controllers);
        // Resume writes speeds directly without calling Initialize on the tiles, unlike the
        // background manager.
        for (int i = 0; i < grounds.Count; i++)
        {
            if(customSpeed == 0)
            grounds[i].speed = speedToReach;
            else
                grounds[i].speed = customSpeed;
            grounds[i].pause = false;

        }
    }

    void OnGroundInPosition(HorseGroundController groundInPosition)
    {

        // With no prefab the tile stays subscribed, but since it raises the event only once,
        // nothing more happens.
        if (!groundPrefab)
            return;


        groundInPosition.OnGroundInPosition -= OnGroundInPosition;
        
        GameObject newGround = Instantiate(groundPrefab, transform);
        newGround.transform.localPosition = new Vector2(groundInPosition.transform.localPosition.x + distanceToInstantiate, 0);
        // Initialized before its speed is set, so a spawned tile starts with the prefab speed,
        // which is then overwritten unless overrideSpeed is set with no customSpeed.
        newGround.GetComponent<HorseGroundController>().Initialize(false);
        if(customSpeed == 0)
        {
            if (!overrideSpeed)
                newGround.GetComponent<HorseGroundController>().speed = speed;
        }
        else
            newGround.GetComponent<HorseGroundController>().speed = customSpeed;

        newGround.GetComponent<HorseGroundController>().OnGroundInPosition += OnGroundInPosition;
    }
}
