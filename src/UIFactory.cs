/*
 * Static helpers that instantiate a UI prefab under a parent and return one component from the new
 * instance, or null when that component is missing. Only SetUI also searches the instance's
 * children.
 */
using UnityEngine;

public class UIFactory
{
    public static UIController SetUI(GameObject objectToInstantiate, Transform parent)
    {
        GameObject fadeObject = GameObject.Instantiate(objectToInstantiate, parent);

        UIController controller = null;

        // Looks on the root first and falls back to the children, so a prefab whose UIController
        // sits on a nested object still works.
        controller = fadeObject.GetComponent<UIController>();
        if(controller == null)
            controller = fadeObject.GetComponentInChildren<UIController>();

        return controller;
    }

    public static UIScore SetScore(GameObject objectToInstantiate, Transform parent)
    {
        GameObject score = GameObject.Instantiate(objectToInstantiate, parent);

        UIScore uiScore = score.GetComponent<UIScore>();

        return uiScore;
    }

    public static Canvas SetDemoScreen(GameObject objectToInstantiate, Transform parent)
    {
		Canvas canvas = GameObject.Instantiate(objectToInstantiate, parent).GetComponent<Canvas>();

        return canvas;
    }

    public static ConfigBehaviour SetConfig(GameObject objectToInstantiate, Transform parent)
    {
        ConfigBehaviour configBehaviour = GameObject.Instantiate(objectToInstantiate, parent).GetComponent<ConfigBehaviour>();

        return configBehaviour;
    }
}
