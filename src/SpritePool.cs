/*
 * Answers requests raised through the static needSprite action by filling the given SpriteModel
 * with the serialized sprite whose name matches the ItemsType's text.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpritePool : MonoBehaviour
{
    public static UnityAction<SpriteModel, ItemsType> needSprite;
    [SerializeField]
    private Sprite[] sprites;
    private void Awake()
    {
        needSprite += OnNeedSprite;
    }

    private void OnNeedSprite(SpriteModel spriteNeed, ItemsType name)
    {
        Sprite spriteCorrect = null;
        for (int i = 0; i < sprites.Length; i++)
        {
            // The first match wins; with no match, spriteRef is set to null.
            if (sprites[i].name == name.ToString())
            {
                spriteCorrect = sprites[i];
                break;
            }
        }
        Debug.Log(spriteCorrect);
        spriteNeed.spriteRef = spriteCorrect;
    }
}
