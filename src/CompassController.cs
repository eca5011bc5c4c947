/*
 * Pools the CompassBehaviour children of a container and hands them out by id. SetCompass dequeues
 * a compass, points it at a target and shows it through a delayed call. UpdateCompass retargets an
 * id already handed out, and Stop returns compasses to the queue. Handed-out compasses live in
 * DequeuedCompasses, keyed by their GameObject instance id, and -1 means no compass was available.
 * Init must run first, because every other method reads the queue or the dictionary. One delayID
 * is shared by all compasses, so only the latest delayed activation stays pending.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Helper.CooperativeThreading;

public class CompassController : MonoBehaviour
{
    /// <summary>
    /// One delayed call, run as a coroutine on this controller, shared by every compass; its handle
    /// is kept in delayID so it can be stopped.
    /// </summary>
    private readonly DelayCall DelaySetActive = new DelayCall(1f);
    private readonly Dictionary<int, CompassBehaviour> DequeuedCompasses = new Dictionary<int, CompassBehaviour>();

    private Queue<CompassBehaviour> compasses;

    [SerializeField, Range(0, 10)]
    private int smoothness = 10;

    [SerializeField]
    private Transform comapassesContainer;

    [SerializeField, Tooltip("Keep values between 0 and 1")]
    private Vector2 padding;

    private Coroutine delayID;

    private const int DEFAULT = -1;

    public void Init()
    {
        // The queue is created, and each compass configured and hidden, only when the container
        // yields compasses.
        if (comapassesContainer.GetComponentsInChildrenIgnoringParent<CompassBehaviour>().IsNotNullOrEmpty(out CompassBehaviour[] compasses))
        {
            this.compasses = new Queue<CompassBehaviour>(compasses);

            for (int i = 0; i < compasses.Length; i++)
            {
                CompassBehaviour compass = compasses[i];

                compass.Smoothness = smoothness.Remap(0, 10, 50,10);
                compass.Padding = padding;
                compass.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Overloads without a behaviour use AlwaysPoint. Each returns the compass id, or -1 when the
    /// pool is empty.
    /// </summary>
    public int SetCompass(Vector3 target, Sprite icon = null)
    => Set(target, icon, CompassSystem.Behaviour.AlwaysPoint);

    public int SetCompass(Transform target, Sprite icon = null)
    => Set(target, icon, CompassSystem.Behaviour.AlwaysPoint);

    public int SetCompass(Vector3 target, CompassSystem.Behaviour behaviour, Sprite icon = null)
    => Set(target, icon, behaviour);

    public int SetCompass(Transform target, CompassSystem.Behaviour behaviour, Sprite icon = null)
    => Set(target, icon, behaviour);

    /// <summary>
    /// Overloads without auto pass true, so the delayed call shows the compass again. With auto
    /// false it stays hidden until SetActive is called.
    /// </summary>
    public void UpdateCompass(int id, Vector3 target, Sprite icon = null)
    => UpdateIndicator(id, target, icon, CompassSystem.Behaviour.AlwaysPoint, true);

    public void UpdateCompass(int id, Transform target, Sprite icon = null)
    => UpdateIndicator(id, target, icon, CompassSystem.Behaviour.AlwaysPoint, true);

    public void UpdateCompass(int id, Vector3 target, CompassSystem.Behaviour behaviour, Sprite icon = null)
    => UpdateIndicator(id, target, icon, behaviour, true);

    public void UpdateCompass(int id, Transform target, CompassSystem.Behaviour behaviour, Sprite icon = null)
    => UpdateIndicator(id, target, icon, behaviour, true);

    public void UpdateCompass(int id, Vector3 target, bool auto, Sprite icon = null)
    => UpdateIndicator(id, target, icon, CompassSystem.Behaviour.AlwaysPoint, auto);

    public void UpdateCompass(int id, Transform target, bool auto, Sprite icon = null)
    => UpdateIndicator(id, target, icon, CompassSystem.Behaviour.AlwaysPoint, auto);


    public void UpdateCompass(int id, Vector3 target, CompassSystem.Behaviour behaviour, bool auto, Sprite icon = null)
    => UpdateIndicator(id, target, icon, behaviour, auto);

    public void UpdateCompass(int id, Transform target, CompassSystem.Behaviour behaviour, bool auto, Sprite icon = null)
    => UpdateIndicator(id, target, icon, behaviour, auto);

    private int Set<T>(T target, Sprite icon, CompassSystem.Behaviour behaviour = CompassSystem.Behaviour.AlwaysPoint)
    {
        if(compasses.Count != 0)
        {
            var compass = compasses.Dequeue();

            compass.Behaviour = behaviour;
            compass.Set(target, icon);
            // Hidden immediately; only the delayed call started below makes it visible.
            compass.SetActive(false);

            // Stopping the pending coroutine means a compass set just before, whose activation had
            // not run yet, stays hidden until SetActive is called for it.
            while (delayID != null)
            {
                StopCoroutine(delayID);
                delayID = null;
            }

            delayID = DelaySetActive.Start(true, compass.SetActive, this);

            // Instance ids belong to the GameObject. A compass recycled through Stop gets the same
            // id on its next use, so an id kept from an earlier use then addresses the new target.
            var id = compass.gameObject.GetInstanceID();

            DequeuedCompasses.Add(id, compass);
            return id;
        }

        return DEFAULT;
    }

    private void UpdateIndicator<T>(int id, T target, Sprite icon, CompassSystem.Behaviour behaviour = CompassSystem.Behaviour.AlwaysPoint, bool auto = true)
    {
        if(id != DEFAULT)
        {
            // Unknown ids, including ones already returned through Stop, are ignored.
            if (DequeuedCompasses.TryGetValue(id, out CompassBehaviour compass))
            {
                // Behaviour is assigned before Set restarts the poll, so the first update already
                // uses the new rule.
                compass.Behaviour = behaviour;
                compass.SetActive(false);

                while (delayID != null)
                {
                    StopCoroutine(delayID);
                    delayID = null;
                }

                if (auto)
                    delayID = DelaySetActive.Start(true, compass.SetActive, this);

                compass.Set(target, icon);
            }
        }
    }

    public void SetActive(int id, bool value)
    {
        if(id != DEFAULT)
        {
            if (DequeuedCompasses.TryGetValue(id, out CompassBehaviour compass))
                compass.SetActive(value);
        }
    }

    public void SetActive(bool value)
    => DequeuedCompasses?.Values.ForEach(compass => compass.SetActive(value));

    public bool IsActive(int id)
    {
        bool value = false;

        // Ids not handed out, including -1, report false.
        if(DequeuedCompasses.ContainsKey(id) && DequeuedCompasses.TryGetValue(id, out CompassBehaviour compass))
             value = compass.IsActive;

        return value;
    }

    public void Stop(int id)
    {
        if (DequeuedCompasses.ContainsKey(id) && DequeuedCompasses.TryGetValue(id, out CompassBehaviour compass))
        {
            compass.Stop();
            compass.SetActive(false);
            // The compass is stopped and hidden before it is enqueued, so the next SetCompass
            // receives it in a stopped, invisible state.
            compasses.Enqueue(compass);

            DequeuedCompasses.Remove(id);
        }
    }

    public void Stop()
    {
        DequeuedCompasses?.Values.ForEach(delegate (CompassBehaviour compass)
        {
            compass.Stop();
            compass.SetActive(false);
            compasses.Enqueue(compass);
        });

        // Cleared after the loop, because removing entries while enumerating Values throws.
        DequeuedCompasses.Clear();
    }
}
