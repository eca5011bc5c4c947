/*
 * Shows a pooled interaction bubble above an object and picks its icon sprite from the action kind
 * and the parent's door or work type. Awake caches the Animator, the root SpriteRenderer, a child
 * renderer and the bubble sprite sheet. ShowIcon reparents the icon, sets its Activated flag and
 * highlight, and chooses the sprite; HideIcon only clears the flag. When OnCompleteAnimation
 * receives "Disappear" the object goes to SpriteIconPool.UnLoad, and OnUnload runs DefaultValues
 * to undo the parent, position, highlight, container and rotation changes before reuse.
 */
using PoolSystem;
using UnityEngine;

public class SpriteIcon : MonoBehaviour, IPoolableObject
{
    #region Components
    
    private Animator iconAnimator;
    private SpriteRenderer iconContainerRenderer;
    private SpriteRenderer iconRenderer;
    /// <summary>
    /// Parent at Awake; DefaultValues reattaches the icon to it so a returned icon leaves the
    /// object it was shown on.
    /// </summary>
    private Transform initParent;
    /// <summary>
    /// Sprites of the bubble sheet, searched by name at the end of ShowIcon when spriteName is
    /// non-empty.
    /// </summary>
    private Sprite[] bubbleActions;
    private ActionsObjectsInteractuable myAction;

    #endregion

    private SpriteFinder spriteFinder = new SpriteFinder();

    #region Core
    
    private void Awake()
    {
        iconAnimator = GetComponent<Animator>();
        iconContainerRenderer = GetComponent<SpriteRenderer>();
        // GetComponentsInChildren includes this object's own SpriteRenderer, so index 1 selects a
        // further renderer, the one whose sprite ShowIcon replaces; the prefab needs at least two
        // renderers or this throws.
        iconRenderer = GetComponentsInChildren<SpriteRenderer>()[1];
        initParent = transform.parent;

        bubbleActions = Resources.LoadAll<Sprite>("Chapter1/Art2D/Actions/SP_NEW_Bubbles");
    }

    /// <summary>
    /// Restores what ShowIcon changes, except the sprite itself, which stays until the next
    /// ShowIcon overwrites it.
    /// </summary>
    private void DefaultValues()
    {
        iconAnimator.SetTrigger("Start");
        iconRenderer.material.SetFloat("_Highlight", 0);
        // Door cases that hide the bubble container disable this renderer, so it is re-enabled
        // here.
        GetComponent<SpriteRenderer>().enabled = true;
        
        transform.parent = initParent;
        transform.localPosition = Vector3.zero;
        // LeftNoDoor and StreetUp rotate the inner icon; the rotation returns to zero here, which
        // RightNoDoor relies on because it sets none.
        iconRenderer.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// The parent must carry the component the action reads: DoorBehaviour for Door, WorkPlace for
    /// WorkPlace and ClassRoomController for Classroom.
    /// </summary>
    public void ShowIcon(ActionsObjectsInteractuable action, Transform parent, bool showIcon = true)
    {
        myAction = action;
        transform.SetParent(parent);
        
        // Overrides the world position that SetParent kept, placing the icon 2 units above the
        // parent's origin in local space.
        transform.localPosition = Vector3.up * 2f;

        //Habilitamos la mascara animada
        iconAnimator.SetBool("Activated", true);
        
        // Accessing .material gives this renderer its own material instance, so _Highlight affects
        // only this icon.
        iconRenderer.material.SetFloat("_Highlight", 1);
        
        // A non-empty name is resolved against bubbleActions at the end; cases that set
        // iconRenderer.sprite directly clear it so that lookup cannot overwrite their choice.
        string spriteName = "";
                    
        switch (action)
        {
            case ActionsObjectsInteractuable.Door:
                // Door types whose case below only breaks keep this generic door bubble.
                spriteName = "Icon_Door";
                
                DoorBehaviour.DoorType typeOfDoor = parent.GetComponent<DoorBehaviour>().typeOfDoor;

                switch (typeOfDoor)
                {
                    case DoorBehaviour.DoorType.NormalDoor:
                        break;
                    case DoorBehaviour.DoorType.Fencing:
                        break;
                    case DoorBehaviour.DoorType.Horse:
                        break;
                    case DoorBehaviour.DoorType.Music:
                        break;
                    case DoorBehaviour.DoorType.Latin:
                        break;
                    case DoorBehaviour.DoorType.Up:
                        break;
                    case DoorBehaviour.DoorType.Down:
                        break;
                    case DoorBehaviour.DoorType.Window:
                        break;
                    case DoorBehaviour.DoorType.StreetDown:
                        break;
                    case DoorBehaviour.DoorType.Studio:
                        Sprite[] administration_sprites = Resources.LoadAll<Sprite>("Chapter2/2D/UI/SP_Administration");
                    
                        // The loop does not break, so the last sprite with the name wins; with no
                        // match the icon keeps its previous sprite.
                        for (int i = 0; i < administration_sprites.Length; i++) {
                            if (administration_sprites[i].name == "Stats_Hire") {
                                this.iconRenderer.sprite = administration_sprites[i];
                            }
                        }
                        spriteName = "";
                        break;
                    case DoorBehaviour.DoorType.Vineyards:
                        spriteName = "";
                        this.iconRenderer.sprite = Resources.Load<Sprite>("Chapter2/2D/UI/Vinedo_icon");
                        break;
                    case DoorBehaviour.DoorType.Sellers:
                        spriteName = "";
                        
                        this.iconRenderer.sprite = Resources.Load<Sprite>("Chapter2/2D/UI/ventas_icon");
                        break;
                    case DoorBehaviour.DoorType.SickRoom:
                        spriteName = "";
                        
                        this.iconRenderer.sprite = Resources.Load<Sprite>("Chapter2/2D/UI/Medicina_icon");
                        break;
                    case DoorBehaviour.DoorType.Kitchen:
                        spriteName = "";

                        this.iconRenderer.sprite = Resources.Load<Sprite>("Chapter2/2D/UI/Cocina_icon");
                        break;
                    case DoorBehaviour.DoorType.Chapel:
                        spriteName = "";
                        // Chapel and every door case after it hide the bubble container so only
                        // the inner icon is drawn.
                        GetComponent<SpriteRenderer>().enabled = false;

                        
                        this.iconRenderer.sprite = spriteFinder.GetFromAtlas(3, "UI_DoorsIcons", "UI_DoorsIcons_Church");
                        break;
                    case DoorBehaviour.DoorType.Bars:
                        spriteName = "";
                        GetComponent<SpriteRenderer>().enabled = false;

                        
                        this.iconRenderer.sprite = spriteFinder.GetFromAtlas(3, "UI_DoorsIcons", "UI_DoorsIcons_Bars");
                        break;
                    case DoorBehaviour.DoorType.Chapter4Kitchen:
                        spriteName = "";
                        GetComponent<SpriteRenderer>().enabled = false;

                        this.iconRenderer.sprite = spriteFinder.GetFromAtlas(3, "UI_DoorsIcons", "UI_DoorsIcons_kitchen");
                        break;
                    case DoorBehaviour.DoorType.Lake:
                        spriteName = "";
                        GetComponent<SpriteRenderer>().enabled = false;

                        
                        this.iconRenderer.sprite = spriteFinder.GetFromAtlas(3, "UI_DoorsIcons", "UI_DoorsIcons_Lake");
                        break;
                    case DoorBehaviour.DoorType.RightNoDoor:
                        spriteName = "";
                        GetComponent<SpriteRenderer>().enabled = false;

                        
                        this.iconRenderer.sprite = spriteFinder.GetFromCommons("UI_arrow_gameplay");
                        break;
                    case DoorBehaviour.DoorType.LeftNoDoor:
                        spriteName = "";
                        GetComponent<SpriteRenderer>().enabled = false;

                        
                        this.iconRenderer.sprite = spriteFinder.GetFromCommons("UI_arrow_gameplay");
                        // Same arrow as RightNoDoor, rotated 180 degrees about z; StreetUp below
                        // uses 90.
                        this.iconRenderer.transform.localRotation = Quaternion.Euler(0, 0, 180);
                        break;
                    case DoorBehaviour.DoorType.StreetUp:
                        spriteName = "";
                        GetComponent<SpriteRenderer>().enabled = false;

                        
                        this.iconRenderer.sprite = spriteFinder.GetFromCommons("UI_arrow_gameplay");
                        this.iconRenderer.transform.localRotation = Quaternion.Euler(0, 0, 90);
                        break;
                }
                
                break;

            case ActionsObjectsInteractuable.SearchPlace:
                spriteName = "Icon_Search";
                break;

            case ActionsObjectsInteractuable.HidingPlace:
                spriteName = "Icon_Hide";
                break;

            case ActionsObjectsInteractuable.WorkPlace:
                // This sheet serves the name lookup after the switch unless a case replaces the
                // array, as HouseKeeping does.
                Sprite[] employment_sprites = Resources.LoadAll<Sprite>("Chapter2/2D/UI/UI_JobIcons");

                
                string spriteEmploymentName = "";
                
                switch (parent.GetComponent<WorkPlace>().workPlaceType)
                {
                    case Works.CollectBasket:
                        spriteEmploymentName = "UI_FoodIcon";
                        
                        break;
                    case Works.HouseKeeping:
                    {
                        employment_sprites = Resources.LoadAll<Sprite>("Chapter2/2D/UI/UI_HouseKeepingTasks");

                        spriteEmploymentName = "UI_Cleaning";
                        break;
                    }
                    case Works.Selling:
                        spriteEmploymentName = "UI_GoldIcon";
                        break;
                    case Works.Harvest:
                        // Sets the sprite directly and leaves spriteEmploymentName empty, so the
                        // lookup below is skipped.
                        this.iconRenderer.sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Icon_grapes basket");
                        break;
                    case Works.SicknessCare:
                        spriteEmploymentName = "UI_MedicineIcon";
                        break;
                    
                    default:
                        // Other work types log and keep the icon's previous sprite.
                        Debug.LogError("Especifica el tipo de trabajo para mostrar el icono");
                        break;
                }
                
                // Same search as the bubble lookup: the last name match wins.
                if (spriteEmploymentName != "") {
                    for (int i = 0; i < employment_sprites.Length; i++) {
                        if (employment_sprites[i].name == spriteEmploymentName) {
                            this.iconRenderer.sprite = employment_sprites[i];
                        }
                    }
                }
                
                break;
            
            case ActionsObjectsInteractuable.Classroom:

                RoomType classRoomType = parent.GetComponent<ClassRoomController>().RoomType;
                

                break;
            
            case ActionsObjectsInteractuable.Student:

                break;
        }
        
        
        // Reached with a name only for SearchPlace, HidingPlace and door types that kept
        // Icon_Door.
        if (spriteName != "") {
            for (int i = 0; i < bubbleActions.Length; i++) {
                if (this.bubbleActions[i].name == spriteName) {
                    this.iconRenderer.sprite = this.bubbleActions[i];
                }
            }
        }
    }

    /// <summary>
    /// Returning the object to the pool happens in OnCompleteAnimation, not here.
    /// </summary>
    public void HideIcon()
    {
        //Desactivamos la mascara animada
        iconAnimator.SetBool("Activated", false);
    }

    #endregion

    #region Polling System

    public void OnLoad()
    {
    }

    /// <summary>
    /// A reused instance starts detached from its last parent, unhighlighted and unrotated.
    /// </summary>
    public void OnUnload()
    {
        DefaultValues();
    }

    #endregion
    
    /// <summary>
    /// Only "Disappear" returns the object to the pool; ?. skips the call when UnLoad has no
    /// handler.
    /// </summary>
    public void OnCompleteAnimation(string animationName)
    {
        if (animationName == "Disappear")
        {
            SpriteIconPool.UnLoad?.Invoke(PoolSystem.Object.Icons, gameObject);
        }
    }
}
