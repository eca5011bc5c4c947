using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Drives global shader effects: the mask toggle, the cinematic bars value and a single reused fade
/// canvas.
/// </summary>
public class SetEffects : MonoBehaviour
{
    [Space]
    [Header("Cinematic Bar")]
    [SerializeField] private AnimationCurve barsInterpolation;

    /// <summary>
    /// Created lazily on the first SetFade and then reused, so later calls restart animations on
    /// the same canvas.
    /// </summary>
    private UIController currentFade;

    //Tiempo en el que estara en cinematica
    private float time = default;

    //Corrutina de las barras que esta en curso
    private Coroutine barsRoutine;
    #region Core

    private void Awake()
    {
        //En el Awake pondremos el estado default del shader.
        SetAllDefault();
    }
    
    //Funcion para el estado default
    public void SetAllDefault()
    {
        // These globals reach every material that reads them, not only this object's.
        Shader.SetGlobalFloat("_toggleMask", 0);
        Shader.SetGlobalFloat("_cinematicOn", 0);
    }

    public void SetFade(bool fadeIn, Transform parent, float timeToDestroy = 10, bool destroyWhenAnimationsEnds = false, UnityAction CompleteFadeCallback = null)
    {
        if (currentFade == null) 
        {
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasFade"), parent);
        }

        // The lifetime and callback are reapplied on every call, so each fade replaces the
        // previous call's settings.
        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds, CompleteFadeCallback);

        if (fadeIn)
        {
            // Existing animations are cleared before the new one is chosen, so the next fade does
            // not blend with the last.
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_In);
        }
        else
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_Out);
        }
    }
    
    /// <summary>
    /// Each call starts a new coroutine. A call made while a transition is running stops that
    /// transition first, so only one coroutine advances the shared time field.
    /// </summary>
    public void CinematicBars(bool status, float time = 0.75f)
    {
        if (barsRoutine != null)
        {
            StopCoroutine(barsRoutine);
        }
        barsRoutine = StartCoroutine(SmoothTransition(status, time));
    }

    //Es una corrutina
    IEnumerator SmoothTransition(bool status, float time)
    {
        //Si la variable es el estado inicial de los shader
        if (status)
        {
            //Estara dentro del ciclo hasta que el time sea menor a time.
            while (this.time < time)
            {
                //Regresara la funcion en el siguiente frame
                yield return null;
                //Sumaremos el tiempo de frame actual con la funcion del tiempo desde el ultimo frame
                this.time += Time.deltaTime;

                //Comprobara si time es mayor a la variable time
                if (this.time >= time)
                {
                    //De ser asi el tiempo se igualara al tope del tiempo.
                    this.time = time;
                }

                //Evaluara la animacion
                float value = barsInterpolation.Evaluate(Normalize(this.time, 0, time));

                //Aplicara el valor de la iterpolacion al shader
                Shader.SetGlobalFloat("_cinematicOn", value);
            }

            //Se detendra la corrutina
            StopCoroutine("SmoothTransition");
        }

        //Si el tiempo es menor a 0.75
        if (this.time < 0.75f)
        {
            //Se igualara a 0.75
            this.time = 0.75f;
        }

        //Se hara el bucle hasta que la variable status sea inactiva por tanto hasta que se valla al 0.
        if (!status)
        {
            //Estara dentro del ciclo hasta que el time sea mayor a cero.
            while (this.time > 0)
            {
                //Regresara la funcion en el siguiente frame
                yield return null;
                //Restara el tiempo de frame actual con la funcion del tiempo desde el ultimo frame
                this.time -= Time.deltaTime;

                //Comrpobara si el tiempo es menor o igual a 0
                if (this.time <= 0)
                {
                    //De ser asi lo igualara a 0
                    this.time = 0;
                }

                //Evaluara la animacion
                float value = barsInterpolation.Evaluate(Normalize(this.time, 0, time));

                //Aplicara el valor de la iterpolacion al shader
                Shader.SetGlobalFloat("_cinematicOn", value);
            }

            //Se parara la corrutina
            StopCoroutine("SmoothTransition");
        }
    }

    //Sacaremos el valor del tiempo de composite change a valores de 0 a 1
    float Normalize(float value, float min, float max)
    {
        // Maps value into the range 0 to 1 of [min, max]. For example, 0.375 with min 0 and max
        // 0.75 gives 0.5, which is then used to sample the curve.
        float val = (value - min) / (max - min);
        return 0.0f + (1.0f * val);
    }

    #endregion
}
