/*
 * Receives every Unity EventSystem pointer, drag, selection and navigation event and turns each
 * into two calls: callbacks registered in a list and matched by EventTriggerType, then a
 * parameterless virtual hook subclasses override. Subclasses add EventType entries through
 * SubscribeEvent and remove them with UnubscribeEvent. Overriding a public handler without calling
 * base skips both the list callbacks and the hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractableObjectBase : MonoBehaviour,
    IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
    IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler,
    IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, IMoveHandler,
    ISubmitHandler, ICancelHandler
{
    /// <summary>
    /// Pairs an EventTriggerType with an action; entries are compared by reference, so
    /// unsubscribing needs the same instance that was subscribed.
    /// </summary>
    protected class EventType
    {
        public EventTriggerType EventID { get; set; }
        public Action Callback { get; set; }

        public EventType(EventTriggerType eventID, Action callback)
        {
            EventID = eventID;
            Callback = callback;
        }
    }

    private readonly List<EventType> Events = new List<EventType>();

    protected void SubscribeEvent(EventType type) => Events.Add(type);
    protected void UnubscribeEvent(EventType type)
    {
        // Find returns null for an instance that was never subscribed, which makes this line
        // throw; nulling Callback also silences the entry inside a dispatch snapshot already
        // taken.
        Events.Find(e => e == type).Callback = null;
        Events.Remove(type);
    }

    private void Execute(EventTriggerType id)
    {
        // The list is copied once, so callbacks subscribed during dispatch run from the next event on.
        var snapshot = Events.ToArray();
        for (int i = 0, t = snapshot.Length; i < t; ++i)
        {
            var type = snapshot[i];
            // Entries whose Callback is null are skipped, which covers ones unsubscribed during
            // this dispatch; several entries with the same ID all run, in subscription order.
            if (type.EventID == id && type.Callback != null) type.Callback();
        }
    }

    /// <summary>
    /// Each handler runs the list callbacks before the hook, so subscribed callbacks run before the
    /// subclass reacts.
    /// </summary>
    public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter); OnPointerEnter(); }
    public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit); OnPointerExit(); }
    public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag); OnDrag(); }
    public virtual void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop); OnDrop(); }
    public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown); OnPointerDown(); }
    public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp); OnPointerUp(); }
    public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick); OnPointerClick(); }
    public virtual void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select); OnSelect(); }
    public virtual void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect); OnDeselect(); }
    public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll); OnScroll(); }
    public virtual void OnMove(AxisEventData eventData) { Execute(EventTriggerType.Move); OnMove(); }
    public virtual void OnUpdateSelected(BaseEventData eventData) { Execute(EventTriggerType.UpdateSelected); OnUpdateSelected(); }
    public virtual void OnInitializePotentialDrag(PointerEventData eventData) { Execute(EventTriggerType.InitializePotentialDrag); OnInitializePotentialDrag(); }
    public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag); OnBeginDrag(); }
    public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag); OnEndDrag(); }
    public virtual void OnSubmit(BaseEventData eventData) { Execute(EventTriggerType.Submit); OnSubmit(); }
    public virtual void OnCancel(BaseEventData eventData) { Execute(EventTriggerType.Cancel); OnCancel(); }

    protected virtual void OnPointerEnter() { }
    protected virtual void OnPointerExit() { }
    protected virtual void OnDrag() { }
    protected virtual void OnDrop() { }
    protected virtual void OnPointerDown() { }
    protected virtual void OnPointerUp() { }
    protected virtual void OnPointerClick() { }
    protected virtual void OnSelect() { }
    protected virtual void OnDeselect() { }
    protected virtual void OnScroll() { }
    protected virtual void OnMove() { }
    protected virtual void OnUpdateSelected() { }
    protected virtual void OnInitializePotentialDrag() { }
    protected virtual void OnBeginDrag() { }
    /// <summary>
    /// Unlike every other hook this one is public, so outside code can call it directly.
    /// </summary>
    public virtual void OnEndDrag() { }
    protected virtual void OnSubmit() { }
    protected virtual void OnCancel() { }
}
