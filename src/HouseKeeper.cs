using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Work spot that plays the "Sweeping" animation; WorkBase.Awake caps this type at one stock, so it
/// stops after each cycle.
/// </summary>
public class HouseKeeper : WorkBase
{
    public override void Initialized()
    {
        base.Initialized();
    }

    protected override void BeginAction()
    {
        base.BeginAction();

        //Si la animacion esta activa desactivela, activa la nueva animacion, y en tipo pon a que tipo de animacion pertenece
        //(animaciones especiales como sonar, trabajar, etc)
        if (transform.childCount > 1)
        {
            animAi.ChangeAnimation<string>("Sweeping", false, true);
        }
    }

    public override void StopWorker()
    {
        base.StopWorker();
    }

    protected override void EndAction()
    {
        base.EndAction();
    }
}
