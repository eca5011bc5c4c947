/*
 * Tracks which keys the player holds in a static array that every instance shares. Each slot is
 * indexed by key ID and holds that ID once the key is collected, or 0 otherwise. Awake clears the
 * array only when Level1Manager.playerProcess is 0, and SaveOrLoad copies it to or from
 * SaveManager. CollectKey records a key only once and then raises GotKey.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerStealthKeys : MonoBehaviour
{
    //Este va a ser usado para saber si el jugador ya obtuvo una llave
    private static int[] keysCollected = new int[11];

    [SerializeField, Tooltip("Se pone este booleano en verdadero desde antes de jugar se va a tener todas la llaves desbloqueadas")] 
    private bool haveAllKeys;
    public UnityAction<int> GotKey;

    private SaveManager saveManager;
    
    private void Awake()
    {
        saveManager = new SaveManager();
        if (Level1Manager.playerProcess == 0)
        {
            for (int i = 0; i < keysCollected.Length; i++)
            {
                keysCollected[i] = 0;
            }    
        }
        

        if (haveAllKeys)
        {
            print("todas las llaves desbloqueadas!");
            // This unlock fills slots 1 to 4 only, so slot 0 and slots 5 to 10 keep their current
            // values.
            for (int i = 1; i < 5; i++)
            {
                keysCollected[i] = i;
            }
        }
    }
    

    public void SaveOrLoad(bool save)
    {
        if (saveManager == null)
        {
            saveManager = new SaveManager();
        }
        
        if (save)
        {
            if (keysCollected != null)
            {
                saveManager.SaveKeysChapter1(keysCollected);
            }
        }
        else
        {
            // Loading overwrites all 11 slots with one LoadKeysChapter1 call per index.
            for (int i = 0; i < keysCollected.Length; i++)
            {
                print("Se va a cargar la llave " + saveManager.LoadKeysChapter1(i));
                keysCollected[i] = saveManager.LoadKeysChapter1(i);
            }
        }
    }
    
    public void CollectKey(int keyID)
    {
        // An ID outside 0 to 10 throws. A repeat collection is ignored, so GotKey fires once per
        // key.
        if (keysCollected[keyID] == 0)
        {
            print("Llave optenida : " + keyID);
            keysCollected[keyID] = keyID;
            GotKey?.Invoke(keyID);
        }
    }

    public int GetIfPlayerHaveKey(int keyID)
    {
        return keysCollected[keyID];
    }
    
    /// <summary>
    /// Returns the live static array, so a caller that changes it changes the stored key state.
    /// </summary>
    public int[] GetAllKeysCollected()
    {
        return keysCollected;
    }
   
}
