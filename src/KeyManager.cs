/*
 * Drives the child KeyController piano keys: it plays a given melody on them one note at a time,
 * then checks the player's presses against that melody. Awake finds the keys and relays their
 * KeyPlayed and FoundRightKey events as TouchedKey and RightKey. StartMelody must run first, since
 * it sets the expected order and allocates the array that KeyPress writes into. PlayerTime(true)
 * then lets KeyPress record notes, and after as many presses as the melody has notes, PlayedKeys
 * reports whether every note matched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class KeyManager : MonoBehaviour
{
    private KeyController[] keys;
    
    private string[] currentKeyOrder;
    private string[] playerKeyOrder;
    
    private float speedSecuence;
    /// <summary>
    /// Index of the next note the player is expected to play. It advances on right and wrong
    /// presses alike and returns to 0 once a full attempt is judged.
    /// </summary>
    private int keysPlayed;
    private bool playerCanPlay;

    public Action SecuenceComplete;

    public Action<KeyController> TouchedKey;
    public Action<KeyController> RightKey;

    public Action<bool> PlayedKeys;

    private void Awake() 
    {
        keys = GetComponentsInChildren<KeyController>();

        for (int i = 0; i < keys.Length; i++)
        {
            keys[i].KeyPlayed += OnKeyPlayed;
            keys[i].FoundRightKey += OnFoundRightKey;
        }
    }
    public void StartMelody(string[] keyOrder, float speedOfSecuence)
    {
        currentKeyOrder = keyOrder;

        playerKeyOrder = new string[currentKeyOrder.Length];
        speedSecuence = speedOfSecuence;
        StartCoroutine(PlayMelody());
    }
    private IEnumerator PlayMelody()
    {
        // The first note sounds one interval after the call, and each note also waits one
        // interval, so a 4-note melody at 0.5 takes 2.5 seconds before SecuenceComplete fires.
        yield return new WaitForSeconds(speedSecuence);

        for (int i = 0; i < currentKeyOrder.Length; i++)
        {
            for (int j = 0; j < keys.Length; j++)
            {
                // Entries are parsed as integers and matched to idKey. An entry with no matching
                // key presses nothing but still takes its interval, and non-numeric text throws.
                if (int.Parse(currentKeyOrder[i]) == keys[j].idKey)
                {
                    keys[j].Pressed();
                    break;
                }
            }
            yield return new WaitForSeconds(speedSecuence);
        }

        if (SecuenceComplete != null)
        {
            SecuenceComplete();
        }
    }
    public void PlayerTime(bool playerTime)
    {
        playerCanPlay = playerTime;
    }
    public void DisableAllKeys()
    {
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i].canPress = false;
            keys[i].GetComponent<UnityEngine.UI.Button>().enabled = false;
        }
    }
       public void EnableAllKeys()
    {
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i].canPress = true;
            keys[i].GetComponent<UnityEngine.UI.Button>().enabled = true;
        }
    }
    public void GetTheRightKey(int keyToFind, bool disableOthers = false)
    { 
        for(int i = 0; i < keys.Length; i++)
        {
            keys[i].GetTheRightkey(keyToFind, disableOthers);
        }
    }
    private void OnFoundRightKey(KeyController correctKey)
    {
        if(RightKey != null)
        {
            RightKey(correctKey);
        }
    }
    private void OnKeyPlayed(KeyController keyTouched)
    {
        if(TouchedKey != null)
        {
            TouchedKey(keyTouched);
        }
    }
    public void KeyPress(int keyID)
    {
        if(playerCanPlay)
        {
            // Notes are compared as text, so melody entries must be written exactly as
            // int.ToString would write the id.
            playerKeyOrder[keysPlayed] = keyID.ToString();

            if (playerKeyOrder[keysPlayed] == currentKeyOrder[keysPlayed])
            {
                keysPlayed += 1;

                for (int i = 0; i < keys.Length; i++)
                {
                    if (keys[i].idKey == keyID)
                    {

                        //calling sound manager keys
                        SoundManager.StopSoundByName("Key_" + (keys[i].idKey + 1), false);
                        // Sound names count from 1, so the key with idKey 0 plays Key_1. Stopping
                        // first restarts the clip if it is still sounding.
                        SoundManager.PlaySoundByName("Key_" + (keys[i].idKey + 1), false);

                        keys[i].PressByPlayer(true);
                        break;
                    }
                }
            }
            else
            {
                keysPlayed += 1;
                for (int i = 0; i < keys.Length; i++)
                {
                    if (keys[i].idKey == keyID)
                    {


                        print("Incorrecto");
                        //calling sound manager keys
                        SoundManager.StopSoundByName("Key_Wrong", true);
                        SoundManager.PlaySoundByName("Key_Wrong", false);


                        keys[i].PressByPlayer(false);
                        break;
                    }
                }
            }

            // A wrong note does not end the attempt early. For example, with 3 notes and a mistake
            // on the first, two more presses are still taken before PlayedKeys(false) is raised.
            if (keysPlayed >= currentKeyOrder.Length)
            {
                bool correct = true;
                for (int i = 0; i < playerKeyOrder.Length; i++)
                {
                    if (playerKeyOrder[i] != currentKeyOrder[i])
                    {
                        correct = false;
                        break;
                    }
                }
                keysPlayed = 0;

                if (PlayedKeys != null)
                {
                    PlayedKeys(correct);
                }
            }
        }
       
    }
}
