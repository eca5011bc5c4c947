/*
 * Copies a target Transform's position onto this object every frame, offset according to
 * followType. UpdateTarget may swap the target at any time, and each mode returns early while
 * target is null or destroyed, leaving the object where it was.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    public Transform target;
    public TypeOfFollow followType;

    public void UpdateTarget(Transform transform) => target = transform;

    #region Core

    private void Update()
    {
        switch (followType)
        {
            case TypeOfFollow.NormalFollow:
            {
                if (!target)
                    return;

                transform.position = target.transform.position;
                    
                break;
            }
            case TypeOfFollow.FollowFromHigh: 
            {
                if (!target)
                    return;

                // Puts this object 2 units above the target, so a target at (3, 1) gives (3, 3).
                transform.position = new Vector2(target.transform.position.x, target.transform.position.y + 2);
                break;
            }
            case TypeOfFollow.FollowFrontLow: 
            {
                if (!target)
                    return;

                // Keeps x and z and lowers y by 4, so (3, 1, 5) gives (3, -3, 5).
                transform.position = new Vector3(target.transform.position.x, target.transform.position.y - 4, target.transform.position.z);
                    
                break;
            }
            case TypeOfFollow.NormalAndDisappearWhenDisable: 
            {
                    if (!target)
                        return;

                    // The position is copied only while the target is active in the hierarchy;
                    // otherwise this whole object is deactivated.
                    if (target.gameObject.activeInHierarchy)
                    {
                        transform.position = target.transform.position;
                        gameObject.SetActive(true);
                    }
                    else
                        gameObject.SetActive(false);
                    
                    break;
            }
        }  
    }

    #endregion

    #region Variables

    public enum TypeOfFollow
    {
        NormalFollow,
        FollowFromHigh,
        FollowFrontLow,
        NormalAndDisappearWhenDisable,
    }

    #endregion
}
