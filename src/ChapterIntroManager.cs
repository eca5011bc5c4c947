/*
 * Declares a MonoBehaviour whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class ChapterIntroManager : MonoBehaviour
{
    private void Start()
    {
        
    }
    private void Update()
    {
        
    }
}
