/*
 * Keeps chapter-one progress in two static fields that outlive scene loads and reconciles them
 * with saved data on Start. When the stealth game reports a mini-game entry, it loads the next
 * scene. Start wires the handler to the StealthGameManager on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level1Manager : MonoBehaviour
{
    public static int playerProcess = 0;
    public static int playerLevel = 1;

    [SerializeField] private bool inTest;
    private bool inLoadingProcess;

    private StealthGameManager stealth;
    private SaveManager saveAndLoad;

    void Start()
    {
        saveAndLoad = new SaveManager();
        stealth = GetComponent<StealthGameManager>();

        // Example: with stored level 3 and process 1 against in-memory level 3 and process 2, the
        // game saves. With stored process 2 against in-memory process 1, it loads the stored
        // values.
        if(!inTest) 
        { 
            // Saves when the stored level is behind, or is the same with its process not ahead of
            // the in-memory one; otherwise the stored values win and are copied in.
            if (saveAndLoad.LoadLevelChapter1() < playerLevel
            || saveAndLoad.LoadLevelChapter1() == playerLevel && saveAndLoad.LoadProcessChapter1() <= playerProcess)
            {
                saveAndLoad.SavePlayerAdvanceChapter1(playerLevel, playerProcess);
                UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/CanvasSaving"),transform).SetLifeTime(03f, false);
                stealth.SaveOrLoad(true);
            }
            else
            {
                playerProcess = saveAndLoad.LoadProcessChapter1();
                playerLevel = saveAndLoad.LoadLevelChapter1();
                stealth.SaveOrLoad(false);
            }
        }

        stealth.PlayerEnterToMiniGame += OnPlayerEnterToMiniGame;
    }

    private void OnPlayerEnterToMiniGame(bool lastGame)
    {
        // Repeated non-final entries are dropped once a load has begun, but a last-game entry
        // always passes. The handler also unsubscribes itself.
        if (inLoadingProcess && !lastGame) return;
        inLoadingProcess = true;

        stealth.PlayerEnterToMiniGame -= OnPlayerEnterToMiniGame;

        if (!lastGame)
        {
            if(playerLevel == 4 && playerProcess == 1) { playerLevel = 5;

                StartCoroutine(FadeFinal());
                
            }
            else { 
            var loading = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>("Chapter1/Prefabs/Chapter01Loading")
                , Camera.main.transform);

            loading.transform.localPosition = new Vector3(0, 0, 4);
                SoundManager.SilenceAll();
                MusicManager.SilenceAll();
            // Process 0, 1 and 2 load Fencing, Horse and Latin. Any other value loads nothing, yet
            // the counter still rises, so 0 becomes 1 once Fencing starts loading.
            switch (playerProcess)
            {
                case 0: loading.LoadSceneByChapter(ChapterID.Stealth, "Fencing"); break;
                case 1: loading.LoadSceneByChapter(ChapterID.Stealth, "Horse"); break;
                case 2: loading.LoadSceneByChapter(ChapterID.Stealth, "Latin"); break;
            }

            playerProcess++;
            }
        }
        else {

            // The last game resets process to 0 and loads Piano, unless the level is 4 or more,
            // which ends the chapter.
            if(playerLevel >= 4)
            {
                StartCoroutine(FadeFinal());
            }
            else
            {
                playerProcess = 0;

            var loading = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>("Chapter1/Prefabs/Chapter01Loading")
                , Camera.main.transform);

            loading.LoadSceneByChapter(ChapterID.Stealth, "Piano");
            loading.transform.localPosition = new Vector3(0, 0, 4);
            }
        }
    }

    private IEnumerator FadeFinal()
    {
        stealth.OnDoorFade(true);
        yield return new WaitForSeconds(0.5f);
        stealth.Roof();
        PlayerPrefs.SetInt("ChapterProcess", 2);
    }
}
