/*
 * One HUD work card. Initialize parks it, and StartNewWork fills it from a Work_Convent and slides
 * it into place. The card tracks which required items have been delivered: ItemObtain marks them
 * complete and sets isDone once every one is. EvaluateObjectives ends the work by tinting the icon
 * and reporting spirituality points on success or health points on failure through the callback.
 * It then slides the card away, and Default hides the card and frees it. inUse is the flag the
 * manager reads when picking a free card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Work_Info : MonoBehaviour
{
    [Header("UIVars")]
    [SerializeField]
    private ItemsNeed[] itemsNeed = new ItemsNeed[3];
    /// <summary>
    /// itemsIMG[i] shows itemsNeed[i]. Each entry needs at least two Image components in its
    /// hierarchy, and the second one receives the item sprite.
    /// </summary>
    [SerializeField]
    private GameObject[] itemsIMG;
    [SerializeField]
    private Image typeActionIMG;
    [SerializeField]
    private Color winColor;
    [SerializeField]
    private Color loseColor;
    [Header("Current State")]
    public bool isDone;

    [Header("Animations")]
    [SerializeField]
    private LeanTweenType fadeInEase = LeanTweenType.easeInOutExpo;

    //functionalVariables
    private Works_Convent_Type typeAction;
    private int spiritualityPoints;
    private int healthPoints;
    private SpriteFinder spriteFinder;
    [SerializeField]
    private bool inUse;
    public bool InUse { get => inUse; }
    public Works_Convent_Type TypeAction { get => typeAction; }

    private UnityAction<float, bool> callBackFinal;
    private Vector3 initialPos;

    /// <summary>
    /// Must run before StartNewWork, because it creates the spriteFinder used there. Stores the
    /// position Default returns the card to.
    /// </summary>
    public void Initialize(Vector3 _initialPos)
    {
        inUse = false;
        initialPos = _initialPos;
        gameObject.SetActive(false);
        spriteFinder = new SpriteFinder();
    }

    public void StartNewWork(Work_Convent workReference, Vector3 pos, UnityAction<float, bool> action)
    {
        inUse = true;
        isDone = false;
        gameObject.SetActive(true);
        spiritualityPoints = workReference.SpiritualityPoints;
        healthPoints = workReference.HealthPoints;
        typeAction = workReference.Works_Convent;
        spiritualityPoints = workReference.SpiritualityPoints;
        healthPoints = workReference.HealthPoints;
        // The needs are copied before ItemsSprites reads them.
        StartArray(workReference.Order);
        ItemsSprites();
        typeActionIMG.sprite = spriteFinder.Get((int)RepositoryType.UI, workReference.Works_Convent.ToString());
        typeActionIMG.color = Color.white;
        callBackFinal = action;

        LeanTween.move(gameObject, pos, 1).setEase(fadeInEase).setSpeed(400);
    }

    private void ItemsSprites()
    {
        for (int i = 0; i < itemsNeed.Length; i++)
        {
            if (itemsNeed[i].IsComplete)
            {
                // A need that is already complete keeps its slot hidden.
                itemsIMG[i].SetActive(false);
            }
            else
            {
                itemsIMG[i].GetComponentsInChildren<Image>()[1].sprite = spriteFinder.Get((int)RepositoryType.UI, itemsNeed[i].Item.ToString());
            }
        }
    }

    /// <summary>
    /// Source array must not be longer than itemsIMG. Slots past its length are hidden.
    /// </summary>
    void StartArray(ItemsNeed[] _itemsNeeds)
    {
        // Copies each entry into new objects, so marking items on this card leaves the source
        // order untouched.
        itemsNeed = new ItemsNeed[_itemsNeeds.Length];
        // Every slot is hidden first, and only the first _itemsNeeds.Length slots are shown again.
        for (int i = 0; i < itemsIMG.Length; i++)
            itemsIMG[i].SetActive(false);
        for (int i = 0; i < _itemsNeeds.Length; i++)
        {
            itemsNeed[i] = new ItemsNeed();
            itemsNeed[i].Item = _itemsNeeds[i].Item;
            itemsNeed[i].IsComplete = _itemsNeeds[i].IsComplete;
            itemsIMG[i].SetActive(true);
        }
    }

    /// <summary>
    /// True only when a matching need is still open; a completed need for the same item does not
    /// count.
    /// </summary>
    public bool IsNeedItem(ItemsType itemSearch)
    {
        bool findItem = false;
        for (int i = 0; i < itemsNeed.Length; i++)
        {
            print($"ItemNeed:{itemsNeed[i].Item}, ItemSearch:{itemSearch}");
            if (itemsNeed[i].Item == itemSearch && !itemsNeed[i].IsComplete)
            {
                findItem = true;
                break;
            }
        } 
        Debug.Log(findItem);
        return findItem;
    }

    /// <summary>
    /// Success passes spiritualityPoints and failure passes healthPoints to the callback. Either
    /// way the card then rises 400 units over 2 s and Default runs.
    /// </summary>
    void EndWork(bool isSuccessful)
    {
        if (isSuccessful)
        {
            Debug.Log("Completo " + typeAction);
            typeActionIMG.color = winColor;
            isDone = true;
            callBackFinal?.Invoke(spiritualityPoints, isSuccessful);
        }
        else
        {
            Debug.Log("No completo " + typeAction + " " + itemsNeed[0].Item);
            typeActionIMG.color = loseColor;
            callBackFinal?.Invoke(healthPoints, isSuccessful);
        }
        LeanTween.move(gameObject, transform.position + new Vector3(0, 400, 0), 2).setEase(fadeInEase).setOnComplete(Default);
    }

    /// <summary>
    /// Marks only the first open need for the item, so a work that needs the same item twice takes
    /// two deliveries. isDone is recomputed over all needs each time.
    /// </summary>
    public void ItemObtain(ItemsType _item)
    {
        for (int i = 0; i < itemsNeed.Length; i++)
        {
            if (itemsNeed[i].Item == _item && !itemsNeed[i].IsComplete)
            {
                itemsNeed[i].ObtainItem();
                isDone = System.Array.TrueForAll(itemsNeed, need => need.IsComplete);
                print($"En la lista {_item}");
                itemsIMG[i].SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Succeeds only when every need is complete; an empty need list counts as success.
    /// </summary>
    public void EvaluateObjectives()
    {
        bool allObtain = true;
        for (int i = 0; i < itemsNeed.Length; i++)
        {
            if (!itemsNeed[i].IsComplete)
            {
                allObtain = false;
                break;
            }
        }

        if (allObtain)
        {
            EndWork(true);
        }
        else
        {
            EndWork(false);
        }
    }

    /// <summary>
    /// Clearing inUse makes the card selectable again by the manager.
    /// </summary>
    private void Default()
    {
        gameObject.SetActive(false);
        transform.position = initialPos;
        inUse = false;
    }
}
