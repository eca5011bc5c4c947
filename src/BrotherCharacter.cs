/*
 * Plays this character's sound effects at a volume set by its distance to the player, and relays
 * animation events. After Initialized, a self-rescheduling Invoke loop re-measures the distance
 * every 0.3 s, and the call, cough and step sounds all use the latest volume. The Push event is
 * raised with true from OnStartPush and with false when a "Push" animation starts or completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrotherCharacter : MonoBehaviour
{
    #region Publics
    public System.Action<bool> Push;
    #endregion

    #region Serialized Fields
    [SerializeField]
    GameObject audetHappyFace;
    #endregion
    #region Private Variables
    /// <summary>
    /// Stays 0 until the first distance check runs, 0.3 s after Initialized.
    /// </summary>
    float myVolume;
    Transform jeanne;
    bool isInitilized = false;
    #endregion

    #region Publics Methods
    public void Initialized(Transform player)
    {
        jeanne = player;
        isInitilized = true;
        Invoke("CheckForPlayerDistanceForVolume", 0.3f);
    }
    /// <summary>
    /// Vector2.Distance ignores z. For example, a distance of 5 or exactly 8 gives 0.1, 8.5 gives
    /// 0.05, and 13 gives silence. The method reschedules itself at the end, so once started it
    /// runs for the object's lifetime.
    /// </summary>
    void CheckForPlayerDistanceForVolume()
    {
        float distance = Vector2.Distance(jeanne.position, transform.position);

        if(distance <= 3)
        {
            myVolume = 0.3f;
        }
        if (distance > 3 && distance <= 8)
        {
            myVolume = 0.1f;
        }
        if (distance > 8 && distance <= 12)
        {
            myVolume = 0.05f;
        }
        if (distance > 12)
        {
            myVolume = 0;
        }

        Invoke("CheckForPlayerDistanceForVolume", 0.3f);
    }
    /// <summary>
    /// Places the character half a unit to the right or left of its parent and keeps its y.
    /// </summary>
    public void Rotate(bool right)
    {
        if (right)
        {
            transform.localPosition = new Vector2(0.5f, transform.localPosition.y);
        }
        else
        {
            transform.localPosition = new Vector2(-0.5f, transform.localPosition.y);
        }
    }

    public void OnStartAnimation(string animationName)
    {
        if (animationName == "Push")
        {
            if (Push != null)
            {
                Push(false);
            }
        }
        if(animationName == "Walk")
        {
            audetHappyFace.SetActive(false);
        }
    }
    /// <summary>
    /// Only this sound waits for Initialized; the cough and step sounds play at myVolume, which is
    /// 0 before the first check.
    /// </summary>
    public void ComeSignal()
    {
        if (isInitilized)
        {
            SoundManager.UpdateSoundByName("Effect_AudetCall", false, myVolume);
        }
    }
    public void CoughTime()
    {
       
        // The int overload of Random.Range excludes the max, so this picks clip 1 to 7; OnStep
        // picks 1 to 4.
        int chooseRandom = Random.Range(1, 8);

        SoundManager.UpdateSoundByName("Effect_AudetCough" + chooseRandom, false, myVolume);
    }
    public void OnStep()
    {
        int chooseRandom = Random.Range(1, 5);
        SoundManager.UpdateSoundByName("Effect_AudetHouseStep" + chooseRandom, false, myVolume);
    }
    public void OnStartPush()
    {
        if (Push != null)
        {
            Push(true);
        }
    }

    public void OnCompleteAnimation(string animationName)
    {
        if (animationName == "Push")
        {
            if (Push != null)
            {
                Push(false);
            }
        }
        if(animationName == "Come")
        {
            audetHappyFace.SetActive(false);
        }
    }
    #endregion
}
