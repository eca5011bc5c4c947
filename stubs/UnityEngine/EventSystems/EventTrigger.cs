// Stand-in for UnityEngine.EventSystems.EventTrigger: the entries the inspector adds, each calling its callback when
// the event system sends its event (pointer down and up, begin drag, drag and end drag).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

        /// <summary>
        /// Unlike Unity's EventTrigger, which answers every event type, this stub sends only these
        /// five, so an entry left at PointerClick never runs.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }
}
