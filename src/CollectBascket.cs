using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Work spot that plays the "Cook" animation while its progress bar runs; stock, timing and symbol
/// logic all come from WorkBase.
/// </summary>
public class CollectBascket : WorkBase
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
            animAi.ChangeAnimation<string>("Cook", false, true);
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
