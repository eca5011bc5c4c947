/*
 * Keeps an endless strip of background tiles. It gathers the child HorseBackgroundController
 * tiles, gives them a speed and listens for each one reaching its spawn point.
 * OnBackgroundroundInPosition then instantiates the next tile distanceToInstantiate further along
 * x and listens to it in turn. A nonzero customSpeed overrides every speed passed in.
 * dontOverrideSpeed, stored by Initialize, decides both whether tiles halve their speed and
 * whether new tiles take the manager's speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HorseBackgroundsManager : MonoBehaviour
{
    [SerializeField]
    List<HorseBackgroundController> backgrounds;

    [SerializeField]
    GameObject backgroundPrefab;

    [SerializeField]
    float distanceToInstantiate;
    [SerializeField]
    float customSpeed;

    bool delayForInstantiate;

    float speed;
    bool dontOverrideSpeed;


    private void Awake()
    {
        if (backgrounds != null)
        {
            backgrounds.Clear();
        }
        HorseBackgroundController[] backgroundsControllers = GetComponentsInChildren<HorseBackgroundController>();
        backgrounds = new List<HorseBackgroundController>(backgroundsControllers);

        for (int i = 0; i < backgrounds.Count; i++)
        {
            backgrounds[i].BackgroundInPosition += OnBackgroundroundInPosition;

            if (customSpeed != 0)
            {
                backgrounds[i].BackgroundInPosition += OnBackgroundroundInPosition;

            }
        }
    }

    public void Initialize(float speedToReach, bool overrideSpeed = false)
    {
        dontOverrideSpeed = overrideSpeed;
        speed = speedToReach;
        HorseBackgroundController[] backgroundsControllers = GetComponentsInChildren<HorseBackgroundController>();
        if (backgrounds != null)
        {
            backgrounds.Clear();
        }
        backgrounds = new List<HorseBackgroundController> (backgroundsControllers);
        
        for (int i = 0; i < backgrounds.Count; i++)
        {
            backgrounds[i].pause = false;
            // Without customSpeed, a tile keeps its inspector speed and only a zero speed is
            // filled; with speedToReach 6, a zero tile gets 6 and Initialize(false) then halves it
            // to 3.
            if (customSpeed == 0)
            {
                if (backgrounds[i].speed == 0)
                {
                    backgrounds[i].speed = speed;

                }
            }
            else
            {
                backgrounds[i].speed = customSpeed;

            }
            backgrounds[i].Initialize(overrideSpeed);
            backgrounds[i].BackgroundInPosition += OnBackgroundroundInPosition;

        }
    }

    public void StopAllBackgrounds()
    {
        backgrounds.Clear();
        // Children are read again, so tiles spawned since Initialize are paused too.
        HorseBackgroundController[] backgroundsControllers = GetComponentsInChildren<HorseBackgroundController>();
        backgrounds = new List<HorseBackgroundController>(backgroundsControllers);

        for (int i = 0; i < backgrounds.Count; i++)
        {
            backgrounds[i].pause = true;
        }
    }
    public void ResumeAllBackgrounds(float speedToReach)
    {
        backgrounds.Clear();
        speed = speedToReach;

        HorseBackgroundController[] backgroundsControllers = GetComponentsInChildren<HorseBackgroundController>();
        backgrounds = new List<HorseBackgroundController>(backgroundsControllers);
        for (int i = 0; i < backgrounds.Count; i++)
        {
            backgrounds[i].pause = false;
            if(customSpeed == 0)
                backgrounds[i].speed = speedToReach;
            else
                backgrounds[i].speed = customSpeed;
            // Each speed is overwritten before Initialize, so halving applies to the fresh value
            // rather than compounding: 6 resumes as 3.
            backgrounds[i].Initialize(dontOverrideSpeed);
        }
    }
    void OnBackgroundroundInPosition(HorseBackgroundController groundInPosition)
    {
        // After a spawn, further events are ignored for 2 s; a tile that arrives in that window
        // raises its event only once, so no tile is spawned for it.
        if (delayForInstantiate)
            return;
        // The tile is released from the manager once it has produced its successor.
        groundInPosition.BackgroundInPosition -= OnBackgroundroundInPosition;

        GameObject newBackground = Instantiate(backgroundPrefab, transform);
        newBackground.transform.localPosition = new Vector2(groundInPosition.transform.localPosition.x + distanceToInstantiate, 0);
        if (customSpeed == 0)
        {
            // With dontOverrideSpeed set and no customSpeed, the new tile keeps the prefab's own
            // speed.
            if (!dontOverrideSpeed)
                newBackground.GetComponent<HorseBackgroundController>().speed = speed;
        }
        else
            newBackground.GetComponent<HorseBackgroundController>().speed = customSpeed;
        // Initialized after its speed is set, so it is halved as the first tiles' was.
        newBackground.GetComponent<HorseBackgroundController>().Initialize(dontOverrideSpeed);

        newBackground.GetComponent<HorseBackgroundController>().BackgroundInPosition += OnBackgroundroundInPosition;
        delayForInstantiate = true;
        // Invoke counts scaled time, so the delay does not advance while the game is paused.
        Invoke("DelayForPosition", 2f);
    }
    void DelayForPosition()
    {
        delayForInstantiate = false;
    }
}
