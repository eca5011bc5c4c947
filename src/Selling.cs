using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Seller: it only works while its work place has stock, and each cycle takes resources from the
/// work place.
/// </summary>
public class Selling : WorkBase
{
    public override void Initialized()
    {
        base.Initialized();
        // Needs at least two children; GetChild(1) throws otherwise.
        print(transform.GetChild(1).name);
    }

    protected override void BeginAction()
    {
        base.BeginAction();
        
        //Si la animacion esta activa desactivela, activa la nueva animacion, y en tipo pon a que tipo de animacion pertenece
        //(animaciones especiales como sonar, trabajar, etc)
        if (transform.childCount > 1)
        {
            animAi.ChangeAnimation<string>("Work", false, true);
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
