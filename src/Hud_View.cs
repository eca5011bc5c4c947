/*
 * Drives the gameplay HUD. A spirituality slider comes with a colour-blended aura and a character
 * sprite. A health slider's face sprite and music track depend on the health share. Inventory slot
 * images are updated from inventory events. Inicialize is called after Awake: it subscribes to the
 * inventory, clears the slots, starts the looping sprite-scale tween and pushes the first health
 * and spirit values. Both sliders tween from the value they show to the new value over one second,
 * and each slider's maximum is set 20% above the given bar size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Hud_View : MonoBehaviour
{
    [SerializeField]
    private Image spiritAura;
    [SerializeField]
    private Image spiritAuraIndicator;
    [SerializeField]
    private Slider spiritSlider;
    [SerializeField]
    private Color goodColor;
    [SerializeField]
    private Color badColor;
    [SerializeField]
    private Image spiritJeanne;

    [Header("Tutorial")]
    [SerializeField]
    private Canvas tutorialCanvas;
    [SerializeField]
    private Slider healhtBar;
    [SerializeField]
    private Sprite[] juanaFace;
    [SerializeField]
    private Image[] imgInventory;
    [SerializeField]
    private Image healhtImg;

    private PoolPositions poolPositions;
    private Works_Manager worksManager;
    private Clock clock;
    private SetEffects effectsManager;
    /// <summary>
    /// -1 means no value has been set yet. The first SetSpiritSlider call then only stores the
    /// value and does not flash the indicator.
    /// </summary>
    private float lastSpiritValue = -1;
    /// <summary>
    /// Target scale for the sprite pulse. SetSpiritSlider sets it to 0.45 in the low band and 0.55
    /// otherwise, and SetFireTween reads it on each cycle.
    /// </summary>
    private float spiritSize = 0.3f;
    /// <summary>
    /// Reused holder that SpritePool fills in OnNewItem.
    /// </summary>
    private SpriteModel spriteModel = new SpriteModel();
    private Canvas hudCanvas; 

    private void Awake()
    {
        hudCanvas = GetComponent<Canvas>();
    }

    public void Inicialize(float amountSpirituality, float amountBarS, float amountHealth, float amountBarH,  InventoryConvent inventory, SetEffects setEffects)
    {
        effectsManager = setEffects;
        inventory.newItem += OnNewItem;
        inventory.finalList += DesActivateItem;
        // Slots start hidden; finalList hides them again later.
        DesActivateItem();
        SetFireTween();
        UpdateHealth(amountHealth, amountBarH);
        SetSpiritSlider(amountSpirituality, amountBarS);
        // Both lookups search child objects. Only poolPositions is initialized here.
        poolPositions = GetComponentInChildren<PoolPositions>();
        worksManager = GetComponentInChildren<Works_Manager>();
        poolPositions.Inicialize();
    }

    /// <summary>
    /// Completion of the fade-in at the alpha tween below. Each spirit change flashes the indicator
    /// up over 1 s and back to transparent over 2 s.
    /// </summary>
    private void SetSpiritAuraIndicator()
    {
        LeanTween.alphaCanvas(spiritAuraIndicator.GetComponent<CanvasGroup>(), 0, 2);
    }

    public void SetSpiritSlider(float valueToSet, float maxSpirit)
    {
        // Example: maxSpirit 100 gives a slider max of 120, so a full spirit value fills five
        // sixths of the bar.
        spiritSlider.maxValue = maxSpirit + maxSpirit * 0.2f;

        // A new target replaces the running tween, which goes on from the value shown.
        LeanTween.cancel(spiritSlider.gameObject);
        LeanTween.value(spiritSlider.gameObject, (float value) =>
        {
            spiritSlider.value = value;
        }, spiritSlider.value, valueToSet, 1f);

        // t is valueToSet / maxSpirit. Color.Lerp clamps t to 0–1, so 50 of 100 gives the midpoint
        // colour and anything above the maximum gives goodColor.
        spiritAura.color = Color.Lerp(badColor, goodColor, valueToSet / maxSpirit);
        spiritAuraIndicator.color = Color.Lerp(badColor, goodColor, valueToSet / maxSpirit);
        // Loads every sprite under this resource path on each call; the bands below search it by
        // sprite name.
        Sprite[] spritesSprites = Resources.LoadAll<Sprite>("Chapter2/2D/HUD/UI_Spirituality");
        SoundManager.PlaySoundByName("UI_SoulAlert", false);

        // Flashes only when the value differs from the stored one and a first value already
        // exists; the stored value is updated here.
        if(lastSpiritValue != valueToSet && lastSpiritValue != -1)
        {
            lastSpiritValue = valueToSet;
            if (LeanTween.isTweening(spiritAuraIndicator.gameObject))
            {
                LeanTween.cancel(spiritAuraIndicator.gameObject);
            }
            
            LeanTween.alphaCanvas(spiritAuraIndicator.GetComponent<CanvasGroup>(), 1, 1).setOnComplete(SetSpiritAuraIndicator);
        }

        // Bands for max 100: below 50 shows BadSpirit at scale 0.45, 80 or more shows HighSpirit,
        // and 50 to below 80 shows MediumSpirit, both at 0.55. If no sprite has the name, the
        // sprite stays as it was.
        if (valueToSet < maxSpirit * 0.5f)
        {
            for (int i = 0; i < spritesSprites.Length; i++)
            {
                if (spritesSprites[i].name == "BadSpirit")
                {
                    spiritJeanne.sprite = spritesSprites[i];
                    break;
                }
            } 
            spiritSize = 0.45f;
        }
        else if (valueToSet >= maxSpirit - maxSpirit * 0.2f)
        {
            for (int i = 0; i < spritesSprites.Length; i++)
            {
                if (spritesSprites[i].name == "HighSpirit")
                {
                    spiritJeanne.sprite = spritesSprites[i];
                    break;
                }
            } 
            spiritSize = 0.55f;
        }
        else
        {
            for (int i = 0; i < spritesSprites.Length; i++)
            {
                if (spritesSprites[i].name == "MediumSpirit")
                {
                    spiritJeanne.sprite = spritesSprites[i];
                    break;
                }
            } 
            spiritSize = 0.55f;
        }

        // Resizes the image to the pixel size of the sprite just chosen.
        spiritJeanne.SetNativeSize();
        if (lastSpiritValue == -1)
        {
            lastSpiritValue = valueToSet;
        }
    }

    public void SetTutorialFrame(bool enabled)
    {
        tutorialCanvas.enabled = enabled;
    }

    private void SetFireTween()
    {
       // Alternates between two legs. When the x scale equals 0.5 it grows to spiritSize,
       // otherwise it returns to 0.5. Each leg lasts a random 0.5–3 s, and the completion callback
       // starts the next leg, so the pulse keeps going.
       if(spiritJeanne.transform.localScale.x == 0.5f)
        {
            LeanTween.scale(spiritJeanne.gameObject, new Vector3(spiritSize, spiritSize, spiritSize), Random.Range(.5f,3)).setOnComplete(SetFireTween);
        }
        else
        {
            LeanTween.scale(spiritJeanne.gameObject, new Vector3(.5f, .5f, .5f), Random.Range(.5f,3)).setOnComplete(SetFireTween);
        }
    }

    public void UpdateHealth(float amountHealth, float amountBar)
    {
        // Same 20% headroom as the spirit slider.
        healhtBar.maxValue = amountBar + amountBar * 0.2f;
        LeanTween.cancel(healhtBar.gameObject);
        LeanTween.value(healhtBar.gameObject, (float value) =>
        {
            healhtBar.value = value;
        }, healhtBar.value, amountHealth, 1f);

        // Bands for bar 100: above 80 uses face 0 and the normal track, above 40 up to 80 uses
        // face 1, and 40 or below uses face 2. juanaFace needs at least three sprites.
        if (amountHealth > ((amountBar * 80) / 100))
        {
            healhtImg.sprite = juanaFace[0];
            MusicManager.PlayMusicByName("Convent_Gameplay", true);
            print("normal");
        }
        else if (amountHealth <= ((amountBar * 80) / 100) && amountHealth > ((amountBar * 40) / 100))
        {
            healhtImg.sprite = juanaFace[1];
            MusicManager.PlayMusicByName("Convent_Gameplay_Cool", true);
            print("cool");
        }
        else
        {
            MusicManager.PlayMusicByName("Convent_Gameplay_Heat", true);
            healhtImg.sprite = juanaFace[2];
            print("heat");
        }
    }

    /// <summary>
    /// id indexes imgInventory directly and must be below its length. The sprite reaches the slot
    /// through the shared spriteModel.
    /// </summary>
    void OnNewItem(int id, ItemsType items)
    {
        imgInventory[id].enabled = true;
        SpritePool.needSprite(spriteModel, items);
        imgInventory[id].sprite = spriteModel.spriteRef;
        Debug.Log(id + " " + items);
    }

    /// <summary>
    /// Also subscribed to finalList, so the inventory can clear every slot at once.
    /// </summary>
    void DesActivateItem()
    {
        for (int i = 0; i < imgInventory.Length; i++)
        {
            imgInventory[i].enabled = false;
        }
    }

    /// <summary>
    /// Forwards to the effects manager given in Inicialize, with this HUD's transform as the parent
    /// and the arguments in order.
    /// </summary>
    public void StartFate(bool fate1, int time, bool fate2, UnityAction CompleteFadeCallback = null)
    {
        Debug.Log(time);
        effectsManager.SetFade(fate1, transform, time, fate2, CompleteFadeCallback);
    }

    public void SetHudCanvas(bool enable)
    {
        hudCanvas.enabled = enable;
    }

}

/// <summary>
/// Mutable holder that lets a callee hand a sprite back through the reference it was given.
/// </summary>
public class SpriteModel
{
    public Sprite spriteRef;
}
