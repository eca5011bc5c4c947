/*
 * Instantiates loading-screen prefabs under a parent and returns their LoadingBehaviour, either
 * from a given prefab or from a Resources path built from a chapter id.
 */
using UnityEngine;

public class FactoryComponents
{
    public static LoadingBehaviour SetLoadingScreen(GameObject loadingScreen, Transform parent)
    {
        GameObject loading = Object.Instantiate(loadingScreen, parent);
        return loading.GetComponent<LoadingBehaviour>();
    }

    public static LoadingBehaviour SetLoadingScreen(int chapterId, Transform parent)
    {
        // Ids outside 1 to 5 are only logged; the load still goes ahead with that id.
        if(chapterId == 0 || chapterId > 5)
        {
            Debug.LogError("No se mando un Id correcto");
        }
        // For chapterId 3 the path becomes Chapter3/Prefabs/Chapter03Loading; the literal 0 before
        // the second id makes 10 give Chapter010Loading.
        string path = string.Format("Chapter{0}/Prefabs/Chapter0{0}Loading", chapterId);

        Debug.Log("path: " + path);
        GameObject loadingObject = Resources.Load<GameObject>(path);
        GameObject loading = Object.Instantiate(loadingObject, parent);
        return loading.GetComponent<LoadingBehaviour>();
    }
}
