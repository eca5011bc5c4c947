/*
 * Plays a loading timeline while a scene loads in the background, held back from activating until
 * the timeline reports completion. LoadSceneByChapter runs ChargeScene, which waits one second and
 * then starts LoadSceneAsync with allowSceneActivation off. OnCompleteLoading later sets
 * animationComplete and runs ChargeScene again, and that pass lets the loaded scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class LoadingBehaviour : MonoBehaviour
{     
    [SerializeField] private ChapterID currentOpenScene;
    [SerializeField] private string sceneStringToLoad;

    private bool animationComplete;
    private AsyncOperation loadOperation;
    private PlayableDirector director;
    private UIController currentLoadingScreen;

    void Awake()
    {
        // Forces the main camera into orthographic mode at size 5 while the loading screen shows.
        Camera.main.orthographic = true;
        Camera.main.orthographicSize = 5;
        director = GetComponent<PlayableDirector>();
        director.Play();
        currentLoadingScreen = UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/CanvasLoading"), transform);
    }

    public void LoadSceneByChapter(ChapterID currentScene, string sceneToLoad)
    {
        currentOpenScene = currentScene;
        sceneStringToLoad = sceneToLoad;
        StartCoroutine(ChargeScene());
    }

    public void OnCompleteLoading()
    {
        print("Completo animacion");
        animationComplete = true;
        StartCoroutine(ChargeScene());
    }

    IEnumerator ChargeScene()
    {
        if(animationComplete)
        {
            print("hora de cargar la escena");
            // Activation happens once the load reaches its ready point; the operation was created
            // by the earlier pass through the else branch.
            loadOperation.allowSceneActivation = true;
        }
        else
        {
            yield return new WaitForSeconds(1);
            print("Se esta cargando la escena");
            loadOperation = SceneManager.LoadSceneAsync(sceneStringToLoad);
            // With activation off, Unity holds the load at 0.9 progress until allowSceneActivation
            // becomes true.
            loadOperation.allowSceneActivation = false;
        }
        
    }
}
