/*
 * Collects the active child students at Awake and can hide the whole tutorial group by
 * deactivating itself.
 */
using UnityEngine;

public class TutorialChildrenManager : MonoBehaviour
{
    public StudentBehavior[] tutorialChildren;

    private void Awake() 
    {
        tutorialChildren = GetComponentsInChildren<StudentBehavior>();
    }

    public void TurnOffChildren() 
    {
        gameObject.SetActive(false);
    }
}
