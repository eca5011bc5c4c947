/*
 * Drives the icon overlay above a citizen and turns a pointer click on it into a one-shot
 * SetInteraction event. SetBehaviour chooses between two states: the talk state shows a talk
 * bubble plus a type icon taken from icons, and the destination state shows a single icon that
 * pops in with a scale tween. HideAll switches every image off, and InteractionDone blocks further
 * clicks until something resets it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityEngine.EventSystems.PointerEventData;

public class CitizenBehaviour : InteractableObjectBase
{
	[SerializeField] private Image talk;
	[SerializeField] private Image type;
	[SerializeField] private Image destination;

    [SerializeField] private bool ignoreDestinationIcon = false;

	/// <summary>
	/// Talk reads the type sprite from entries 0 to 3 by fixed case, while Destination reads the
	/// destination sprite at the citizen type's enum value, so the array has to cover both.
	/// </summary>
	[Space, SerializeField] private CitizenIconDestination[] icons;

	public bool InteractionDone { get; set; }

	public event Action SetInteraction;



	protected override void OnPointerClick()
    {
		// Only the first click raises the event; later clicks do nothing until InteractionDone is
		// set back to false.
		if (!InteractionDone)
        {
			this.SetInteraction?.Invoke();
			InteractionDone = true;
		}
	}

    public enum Behaviour
    {
        Talk,
        Destination,
    }

    public void SetBehaviour(Behaviour behaviour, CitizenType citizen)
    {
        switch (behaviour)
        {
            case Behaviour.Talk:
                this.talk.enabled = true;
                this.type.enabled = true;
                this.destination.enabled = false;

                switch (citizen)
                {
                    case CitizenType.Homeless: type.overrideSprite = icons[0].type; break;
                    case CitizenType.Orphan: type.overrideSprite = icons[1].type; break;
                    case CitizenType.Sick: type.overrideSprite = icons[2].type; break;
                    // Supplier, the three receivers and Lord all share entry 3; any other type
                    // leaves the previous override sprite in place.
                    case CitizenType.Supplier: type.overrideSprite = icons[3].type; break;
                    case CitizenType.OrphanageSuppliesReceiver: type.overrideSprite = icons[3].type; break;
                    case CitizenType.RefugeSuppliesReceiver: type.overrideSprite = icons[3].type; break;
                    case CitizenType.NurserySuppliesReceiver: type.overrideSprite = icons[3].type; break;
                    case CitizenType.Lord: type.overrideSprite = icons[3].type; break;

                }
            break;

            case Behaviour.Destination:
                this.talk.enabled = false;
                this.type.enabled = false;
                
                // When the icon is ignored, talk and type are still hidden and destination keeps
                // whatever enabled state it had.
                if (!ignoreDestinationIcon)
                {
                    this.destination.enabled = true;
                    // Starting from zero scale lets the tween grow the icon to full size over 0.75
                    // seconds with an overshooting ease.
                    this.destination.gameObject.transform.localScale = Vector3.zero;
                    LeanTween.scale(this.destination.gameObject, Vector3.one, 0.75f).setEase(LeanTweenType.easeInOutBack);

                    // For None the icon still shows but keeps its previous override sprite.
                    if (citizen != CitizenType.None)
                    {
                        destination.overrideSprite = icons[(int)citizen].destination;
                    }
                }
            break;
        }
	}

	public void HideAll()
    {
		this.talk.enabled = false;
		this.type.enabled = false;
		this.destination.enabled = false;
	}
}

[Serializable]
public class CitizenIconDestination
{
	public Sprite type;
	public Sprite destination;
}
