using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Work spot that plays the "Harvest" animation while working; it can hold up to three stocks, as
/// set in WorkBase.Awake.
/// </summary>
public class Harvest : WorkBase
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
        if(transform.childCount > 1)
        {
            animAi.ChangeAnimation<string>("Harvest", false, true);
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
