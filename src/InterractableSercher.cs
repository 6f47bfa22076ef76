/*
 * Reports IInterractable objects entering and leaving this object's trigger through two events,
 * and Init adds the caller's handlers to those events.
 */
using UnityEngine;
using System;

public class InterractableSercher : MonoBehaviour {

    public event Action<IInterractable> OnObjectEnter;
    public event Action<IInterractable> OnObjectExit;

    public void Init(Action<IInterractable> OnEnter, Action<IInterractable> OnExit)
    {
        // Each Init call adds the handlers again, so calling it twice delivers every event twice.
        OnObjectEnter += OnEnter;
        OnObjectExit += OnExit;
    }

    protected virtual void OnTriggerEnter(Collider trigger)
    {
        var comp = trigger.GetComponent<IInterractable>();

        // Colliders without an IInterractable component are ignored, and so are events with no
        // subscribers.
        if ((comp != null) && (OnObjectEnter != null))
        {
            OnObjectEnter(comp);
        }
    }

    protected virtual void OnTriggerExit(Collider trigger)
    {
        var comp = trigger.GetComponent<IInterractable>();

        if ((comp != null) && (OnObjectExit != null))
        {
            OnObjectExit(comp);
        }
    }       
}
