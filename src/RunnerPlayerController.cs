/*
 * Moves the runner vertically toward a requested Y with LeanTween, cancelling any running tween
 * first.
 */
using UnityEngine;

public class RunnerPlayerController : HorseMovingBase
{
    [SerializeField] private float changeDirectionSpeed;
    [SerializeField] private float runSpeed;

    public void Movement(float directionToMove)
    {
        if (LeanTween.isTweening(gameObject))
        {
            LeanTween.cancel(gameObject);
        }

        if (directionToMove != transform.position.y)
        {
            // Gaps of 0.2 or less are ignored; setSpeed makes changeDirectionSpeed, not the 2
            // second time, set how fast it moves.
            if (Mathf.Abs(transform.position.y - directionToMove) > 0.2f)
                LeanTween.moveY(gameObject, directionToMove, 2).setSpeed(changeDirectionSpeed);
        }
    }


}
