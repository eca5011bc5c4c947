/*
 * On Awake, it hides every chapter intro object and then activates the one for the current
 * chapter, at index Constants.chapterprogress minus one. The inTest flag skips both the hiding and
 * the activation, so whatever is active in the editor plays as it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChaptersIntrosManager : MonoBehaviour
{
    [SerializeField] GameObject[] chaptersAnimations;
    [Tooltip("Activame para activar animacion desde editor")]
    [SerializeField] bool inTest;
    private void Awake()
    {
        if (!inTest)
        {
            for (int i = 0; i < chaptersAnimations.Length; i++)
            {
                chaptersAnimations[i].SetActive(false);
            }
        }
        StartCoroutine(PlayChapterAnimation());
    }

    IEnumerator PlayChapterAnimation()
    {
        print(string.Format("Se va a reproducir el intro {0}", Constants.chapterprogress-1));
        if (!inTest)
        {
            // Chapter progress 1 maps to index 0; a progress of 0, or one above the array length,
            // throws IndexOutOfRangeException.
            chaptersAnimations[Constants.chapterprogress-1].SetActive(true);
        }
        yield return new WaitForSeconds(1f);
    }
}
