using UnityEngine;

public class AnimatorManager : MonoBehaviour
{
    #region Componentes

    /// <summary>
    /// El componente Animator que tenemos que añadir a la entidad padre (debe de contener el código)
    /// </summary>
    protected Animator animator;

    #endregion

    #region Funciones de Unity

    protected virtual void Awake()
    {
        // Without an Animator on this object, every animation call here does nothing.
        animator = GetComponent<Animator>();
        if (animator)
        {
            // Every bool parameter starts false, so no state is left active from the controller
            // defaults.
            DeactiveAnimations();
        }
    }

    #endregion

    #region Funciones modificables por el usuario

    /// <summary>
    /// Controlador para cambiar las animaciones de Animator
    ///IsTrigger - false = bool, true = trigger solo si hay una condición (trigger)
    /// </summary>
    /// <typeparam name="T">Recibe un enum que tenemos que acceder desde el animator</typeparam>
    /// <param name="animation">Nos indica que tipo de enum queremos modificar</param>
    /// <param name="isTrigger">Leer la descripción de arriba</param>
    public virtual void ChangeAnimation<T>(T animation, bool isTrigger = false, bool activate = true)
    {
        if (animator)
        {
            if (!isTrigger)
            {
                // The parameter name is the ToString of the value. For an enum, that is the member
                // name.
                animator.SetBool(animation.ToString(), activate);
            }
            else
            {
                animator.SetTrigger(animation.ToString());
            }
        }
    }

    /// <summary>
    /// Controlador para desactivar las animaciones de Animator
    /// </summary>
    public virtual void DeactiveAnimations()
    {
        if (animator)
        {
            // Only bool parameters are reset. Triggers and numeric parameters are left as they
            // are.
            for (int i = 0; i < animator.parameterCount; i++)
            {
                if (animator.parameters[i].type == AnimatorControllerParameterType.Bool)
                {
                    animator.SetBool(animator.parameters[i].name, false);
                }
            }
        }
    }

    /// <summary>
    /// Empty hooks that subclasses override. Animator2D uses the completion hook to run its
    /// callback.
    /// </summary>
    protected virtual void OnStartAnimation(string animationName) { }

    protected virtual void OnCompleteAnimation(string animationName) { }

    #endregion

}
