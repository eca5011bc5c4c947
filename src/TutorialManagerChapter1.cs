/*
 * Declares a component whose Start and Update methods are empty.
 */
using UnityEngine;

public class TutorialManagerChapter1 : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
