using UnityEngine;
using UnityEngine.Events;

public class Animator2D : AnimatorManager
{
    #region Variables

    /// <summary>
    /// Evento que se genera al terminar la animación ejecutada
    /// </summary>
    private event UnityAction OnAnimationCompleted;

    /// <summary>
    /// The name of the animation last assigned, whose end runs OnAnimationCompleted.
    /// </summary>
    private string eventAnimation;

    #endregion

    #region Public Methods
    /// <summary>
    /// Controlador para cambiar las animaciones de Animator. Sobreescribiendo un evento para ejecutar al terminar la animación.
    /// </summary>
    /// <typeparam name="T">Tipo referenciando el enum de las animaciones que tenemos en el controlador</typeparam>
    /// <param name="animation">El valor con el enum que queremos modificar en el controlador</param>
    /// <param name="_OnComplete">Evento que se ejecuta al terminar la animación asignada</param>
    /// <param name="isTrigger">false = bool, true = trigger</param>
    /// <param name="activate">Si queremos desactiver o activar la animación, no aplica si es trigger</param>
    public void StartEventAnimation<T>(T animation, UnityAction _OnComplete = null, bool isTrigger = false, bool activate = true)
    {
        // Replaces any pending callback, so only the most recent request is notified.
        OnAnimationCompleted = _OnComplete;
        eventAnimation = animation.ToString();
        ChangeAnimation(animation, isTrigger, activate);
    }

    /// <summary>
    /// Non-generic overload for CharacterAnimations. It always activates a bool parameter unless
    /// isTrigger is set.
    /// </summary>
    public void StartEventAnimation(CharacterAnimations animation, UnityAction _OnComplete = null, bool isTrigger = false)
    {
        OnAnimationCompleted = _OnComplete;
        eventAnimation = animation.ToString();
        ChangeAnimation(animation, isTrigger);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Only the end of the animation last assigned fires the callback. The callback is cleared after
    /// it runs, so it fires at most once.
    /// </summary>
    protected override void OnCompleteAnimation(string animationName)
    {
        if(animationName == eventAnimation)
        {
            if (OnAnimationCompleted != null)
            {
                OnAnimationCompleted();
                OnAnimationCompleted = null;
            }
        }
    }

    #endregion

    /// <summary>
    /// Member names are passed through ToString as Animator parameter names, so they must match the
    /// controller exactly.
    /// </summary>
    public enum CharacterAnimations
    {
        Idle,
        Walk,
        Run,
        Damage,
        Die
    }
}
