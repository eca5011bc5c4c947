using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

/// <summary>
/// Owns every Worker child, keeps the door queue of up to four, and tracks who is hired and who is
/// working, forwarding worker events outward.
/// </summary>
public class PoolWorkers : MonoBehaviour
{
    #region Public Events
    public UnityAction<Worker> InteractingWithWorker;
    public UnityAction<Worker> WorkerInWorking;
    public UnityAction<Worker> WorkerCancelWork;
    public UnityAction<Worker, int> WorkerCompleteWork;
    #endregion

    [SerializeField]
    private Sprite[] mySymbols;
    [SerializeField]
    private Transform hirePoint;
    [SerializeField]
    [Tooltip("La cantidad del arreglo son cada dia y el numero que esta adentro es el que envia a los trabajadores")] 
    private int[] daysSendWorkers;

    private Worker[] myWorkers;
    private Worker currentWorkerInDoor;
    public PlayerAgentMovement player;

    //Listas para llevar maximo y minimo 
    private List<Worker> 
        workersWorking,//Los llevo cuando trabajan
        workersWaiting,//Los que estan en la puerta
        workersHired;  //Los ya contratados

    /// <summary>
    /// currentWorker is the next index in myWorkers to send; workersInDoorAmount mirrors the queue
    /// size and is capped at 4.
    /// </summary>
    private int dayCount, currentWorker, workersInDoorAmount;

    private void Awake()
    {
        workersWorking = new List<Worker>();
        workersWaiting = new List<Worker>();
        workersHired = new List<Worker>();

        // Awake and Initialized may run in either order, so both fill the array if it is still
        // empty.
        if (myWorkers == null)
            myWorkers = GetComponentsInChildren<Worker>();

        for (int i = 0; i < myWorkers.Length; i++)//Asigno los letreros y el player a los trabajadores
        {
            myWorkers[i].symbolsSprites = mySymbols;
            myWorkers[i].player = player;
        }
    }

    /// <summary>
    /// Handlers are added on every call, so calling this twice makes each worker event fire its
    /// handler twice.
    /// </summary>
    public void Initialized(PlayerAgentMovement _player, bool sendingWorkers = false)//Inicializo eventos de los trabajadores y los que estan quietos los desactivo
    {
        player = _player;

        if (myWorkers == null)
            myWorkers = GetComponentsInChildren<Worker>();

        for (int i = 0; i < myWorkers.Length; i++)//Inicializo eventos
        {
            myWorkers[i].InteractWithWorker += OnInteractWithWorker;
            myWorkers[i].WorkerWorking += OnWorkerWorking;
            myWorkers[i].WorkComplete += OnWorkerReady;
            myWorkers[i].CancelWorking += OnWorkerCancelWorking;

            if (!myWorkers[i].isInitialized)//Si no estan activos los desactivo
                myWorkers[i].gameObject.SetActive(false);
        }

        if (sendingWorkers)
        {
            // Indexes daysSendWorkers without a bounds check, so dayCount must be inside the array
            // here, unlike in ChangeDay.
            for (int i = 0; i < daysSendWorkers[dayCount]; i++)
                SendWorker();
        }
    }

    /// <summary>
    /// Cuando cambie de dia se enviaran workers
    /// </summary>
    public void ChangeDay()
    {
        dayCount++;
        // Past the last configured day no more workers arrive.
        if (dayCount < daysSendWorkers.Length)
        {
            for (int i = 0; i < daysSendWorkers[dayCount]; i++)
                SendWorker();
        }
    }

    /// <summary>
    /// Coroutine that brings back queued workers after a load, one every two seconds, placing each
    /// at the spawn point and walking it to the hire point.
    /// </summary>
    public IEnumerator SetOldWorkers()
    {
        for(int i = 0; i < workersWaiting.Count; i++)
        {
            yield return new WaitForSeconds(2);
            workersWaiting[i].gameObject.SetActive(true);
            workersWaiting[i].transform.localPosition = new Vector3(79, 27, -3.5f);
            workersWaiting[i].GetComponent<NavMeshAgent>().Warp(new Vector3(79, 27, -3.5f));
            workersWaiting[i].GetComponent<FollowAI>().Initialized(hirePoint, null, null, true);
            SetDoorOrder();
        }
    }

    /// <summary>
    /// Obtener el que esta en la puerta
    /// </summary>
    public bool GetSomeOneInDoor()
    {
        // Unity's implicit bool on a Component is false when it is null or destroyed.
        return currentWorkerInDoor;//Me dice si hay alguien en la puerta
    }

    /// <summary>
    /// Desactivar los de la puerta cuando se mueva la cama
    /// </summary>
    public void LeaveDoor()
    {
        for (int i = 0; i < workersWaiting.Count; i++)//Desactivo cuando mueva la cama
        {
            workersWaiting[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// // Reactivar para cuando se guarde la cama
    /// </summary>
    public void WaitInDoor()
    {
        for (int i = 0; i < workersWaiting.Count; i++)//Reactivo a todos los de la puerta
            workersWaiting[i].gameObject.SetActive(true);
    }


    /// <summary>
    /// Enviar trabajador que selecciono desde la barra de trabajadores
    /// </summary>
    /// <param name="workerID"></param>
    public void SendWorker(int workerID = 0)
    {
        // Zero means "next in order", so worker 0 can never be picked explicitly; it is only
        // reached through the wrap below.
        if (workerID != 0)
            currentWorker = workerID;

        if(myWorkers.Length == 0)
            myWorkers = GetComponentsInChildren<Worker>();

        if (currentWorker < myWorkers.Length)
        {
            myWorkers[currentWorker].inDoor = true;

            // A fifth arrival is marked inDoor but not spawned; SetWorkerInWaiting spawns it later
            // once a place in the queue frees up.
            if (workersInDoorAmount < 4)//cantidad de personas en la puerta
            {
                workersInDoorAmount++;
                currentWorkerInDoor = myWorkers[currentWorker];

                workersWaiting.Add(myWorkers[currentWorker]);//Guardo al que esta en lapuerta
                myWorkers[currentWorker].gameObject.SetActive(true);//Lo activo

                myWorkers[currentWorker].Initialized(mySymbols, player);//Inicializo al personaje con los 
                //sprites de los simbolos y la posición del trabajador respecto al 
                //player para que mire a su lado   
                myWorkers[currentWorker].transform.localPosition = new Vector3(79, 27, -3.5f);
                // The agent is enabled before Warp, because Warp needs an active agent to move it
                // onto the NavMesh.
                myWorkers[currentWorker].GetComponent<NavMeshAgent>().enabled = true;
                myWorkers[currentWorker].GetComponent<NavMeshAgent>().Warp(new Vector3(79, 27, -3.5f));
                // Zero angular speed stops the agent turning the sprite while it walks.
                myWorkers[currentWorker].GetComponent<NavMeshAgent>().angularSpeed = 0.0f;
                myWorkers[currentWorker].GetComponent<BoxCollider>().enabled = true;
                myWorkers[currentWorker].myCurrentState = Worker.myStates.Idle;
                myWorkers[currentWorker].myCurrentWork = Works.vagabond;

                // A FollowAI already present is reused; a new one is added with a different last
                // argument.
                if (myWorkers[currentWorker].GetComponent<FollowAI>())
                    myWorkers[currentWorker].GetComponent<FollowAI>().Initialized(hirePoint, null, null, true);
                else
                    myWorkers[currentWorker].gameObject.AddComponent<FollowAI>().Initialized(hirePoint, null, null, false);

                //Poner en el orden los trabajadores que estan en la puerta
                SetDoorOrder();
            }
            // Advances even when the queue was full, so a worker over the limit waits with inDoor
            // set.
            currentWorker++;
        }
        else
        {
            // When every worker has been sent, the call only resets the index and sends nobody, so
            // the next call starts again from worker 0.
            print("Se reinicio");
            currentWorker = 0;
        }
    }

    /// <summary>
    /// Poner en el orden los trabajadores que estan en la puerta
    /// </summary>
    private void SetDoorOrder()//Orden de la puerta
    {
        // The head waits at the hire point and each other worker follows the one ahead, so
        // removing someone makes the queue close up.
        for (int i = 0; i < workersWaiting.Count; i++)
        {
            if (i == 0)//El primero en la cola debe de estar quieto
            {
                workersWaiting[i].GetComponent<FollowAI>().SetTarget(hirePoint, TypeOfTargetMovement.WaitInPlace);
            }
            else
            {
                //Sigo los que estan en la puerta
                workersWaiting[i].GetComponent<FollowAI>().SetTarget(workersWaiting[i - 1].transform, TypeOfTargetMovement.Follow);
                // A follower is hidden when the one ahead is hidden, so hiding the head hides the
                // whole queue in turn.
                if (!workersWaiting[i - 1].gameObject.activeInHierarchy)//Activo o desactivo dependiendo el del frente
                    workersWaiting[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Al contratar al trabajador envie los eventos donde va a estar cada trabajador
    /// </summary>
    /// <param name="currentHiredWorker"></param>
    public void OnHireWorker(Worker currentHiredWorker)
    {
        workersHired.Add(currentHiredWorker);//Lo añado
        workersWaiting.Remove(currentHiredWorker);//Lo elimino
        currentHiredWorker.inDoor = false;
        // Decrements on the assumption the worker was in the queue; the count can drift if not.
        workersInDoorAmount--;
        SetDoorOrder();//Dependiendo si solo habia una persona en la fila no hago nada
        SetWorkerInWaiting();//Sino en lugar de que los demas pidan respeto, genere un nuevo trabajador
    }

    /// <summary>
    /// Al despedir al trabajador envie los eventos donde va a estar cada trabajador
    /// </summary>
    /// <param name="currentFiredWorker"></param>
    public void OnFireWorker(Worker currentFiredWorker)
    {
        for (int i = 0; i < workersHired.Count; i++)//Desaparezco trabajador
        {
            if (workersHired[i] == currentFiredWorker)
            {
                workersHired.Remove(currentFiredWorker);
                break;
            }
        }
        workersWorking.Remove(currentFiredWorker);
        bool wasInDoor = workersWaiting.Remove(currentFiredWorker);
        currentFiredWorker.inDoor = false;
        // Only decrements for a worker who was at the door.
        if (wasInDoor)
            workersInDoorAmount--;
        SetDoorOrder();//Dependiendo si solo habia una persona en la fila no hago nada
        SetWorkerInWaiting();
    }

    /// <summary>
    /// Poner al trabajador en la lista de espera
    /// </summary>
    public void SetWorkerInWaiting()
    {
        // Cleared first so that it stays null when nobody new arrives.
        currentWorkerInDoor = null;
        for (int i = 0; i < myWorkers.Length; i++)
        {
            if(myWorkers[i].inDoor && workersInDoorAmount < 4 && !myWorkers[i].isInitialized)//Si no estan en esona pero estan en la puerta 
            {
                //generelos y metalos a la fila
                workersInDoorAmount++;
                currentWorkerInDoor = myWorkers[i];

                workersWaiting.Add(myWorkers[i]);

                myWorkers[i].gameObject.SetActive(true);

                myWorkers[i].Initialized(mySymbols, player);

                myWorkers[i].transform.localPosition = new Vector3(79, 27, -3.5f);//Lo pongo en el drawbrige
                myWorkers[i].GetComponent<NavMeshAgent>().Warp(new Vector3(79, 27, -3.5f));
                // Here Warp runs before the agent is enabled, the opposite of the order in
                // SendWorker.
                myWorkers[i].GetComponent<NavMeshAgent>().enabled = true;
                myWorkers[i].GetComponent<BoxCollider>().enabled = true;
                myWorkers[i].myCurrentState = Worker.myStates.Idle;
                myWorkers[i].myCurrentWork = Works.vagabond;
                //Pongo en el orden la fila
                StartCoroutine(DelayForInitializedFollow(myWorkers[i]));
                myWorkers[i].GetComponent<NavMeshAgent>().angularSpeed = 0.0f;
                break;
            }
        }
    }

    /// <summary>
    /// Corrutina para cuando aparezca toqu espere un frame para inicializar el navmesh
    /// </summary>
    /// <param name="newWorker"></param>
    /// <returns></returns>
    private IEnumerator DelayForInitializedFollow(Worker newWorker)
    {
        yield return new WaitForEndOfFrame();

        if (newWorker.GetComponent<FollowAI>())
            newWorker.GetComponent<FollowAI>().Initialized(hirePoint, null, null, true);
        else
            newWorker.gameObject.AddComponent<FollowAI>().Initialized(hirePoint, null, null, false);

        //Pongo en el orden la fila
        SetDoorOrder();
    }


    /// <summary>
    /// Invocar evento al editar los trabajadores
    /// </summary>
    private void OnInteractWithWorker(Worker currentWorker)
    {
        if (InteractingWithWorker != null)
            InteractingWithWorker(currentWorker);
    }

    /// <summary>
    /// Añadir trabajadores trabajando
    /// </summary>
    /// <param name="currentWorker"></param>
    private void OnWorkerWorking(Worker currentWorker)
    {
        workersWorking.Add(currentWorker);//Lo añado a la lista de trabajadores activi
        if (WorkerInWorking != null)
            WorkerInWorking(currentWorker);
    }

    /// <summary>
    /// Cancelar el trabajo del trabajador
    /// </summary>
    /// <param name="currentWorker"></param>
    private void OnWorkerCancelWorking(Worker currentWorker)
    {
        workersWorking.Remove(currentWorker);//Lo elimino de la lista de trabajadores activos
        WorkerCancelWork?.Invoke(currentWorker);
    }

    /// <summary>
    /// Avisar cuando el trabajador completa su trabajo
    /// </summary>
    /// <param name="currentWorker"></param>
    private void OnWorkerReady(Worker currentWorker, int stockAmount)
    {
        if (WorkerCompleteWork != null)
            WorkerCompleteWork(currentWorker, stockAmount);
    }

    public List<Worker> GetWorkersInfo()//Ver la cantidad de trabajadores que estan trabajando
    {
        // Returns the live list, so callers see and can change the pool's own state.
        return workersWorking;
    }

    /// <summary>
    /// Poner a los trabajadores a descansar
    /// </summary>
    public void SetWorkersToRest()
    {
        // Hides hired workers; the second loop then also hides the rest, and SetWorkersToWork
        // shows them again.
        for(int i = 0; i < workersHired.Count; i++)
            workersHired[i].gameObject.SetActive(false);//Solo desactivo a los que estoy trabajando

        //Desactiva los trabajadores que me faltaron desactivar en workers hired pero son los que estan en la puerta
        for (int i = 0; i < myWorkers.Length; i++)
        {
            if (myWorkers[i].gameObject.activeInHierarchy)
            {
                myWorkers[i].gameObject.SetActive(false);
                // Hired workers were already made inactive above, and queued workers stay in
                // workersWaiting, so only other active workers get added here.
                if (!workersWaiting.Contains(myWorkers[i]) && !workersHired.Contains(myWorkers[i]))
                    workersHired.Add(myWorkers[i]);
            }
        }
    }

    /// <summary>
    /// Poner los workers a Trabajar de nuevo
    /// </summary>
    public void SetWorkersToWork()
    {
        for (int i = 0; i < workersHired.Count; i++)
            workersHired[i].gameObject.SetActive(true);
        for (int i = 0; i < workersWaiting.Count; i++)
            workersWaiting[i].gameObject.SetActive(true);
    }

    /// <summary>
    /// Destruir a todos los trabajadores y llevarlos a su casa
    /// </summary>
    public void SetAllHiredWorkersToHome()
    {
        //Quitar estado de trabajo
        for (int i = 0; i < workersHired.Count; i++)
        {
            // Each hired worker loses its WorkBase component, if it has a job, and is taken off the
            // working list; workersHired is cleared at the end.
            workersHired[i].gameObject.SetActive(false);
            if (workersHired[i].GetComponent<WorkBase>())
                workersHired[i].GetComponent<WorkBase>().DisableWorker();
            workersWorking.Remove(workersHired[i]);
        }

        //Desactiva los trabajadores en puerta pero que no se han contratado
        for (int i = 0; i < myWorkers.Length; i++)
        {
            // Catches active workers not in workersHired, such as the ones at the door; they may
            // have no WorkBase yet.
            if (myWorkers[i].gameObject.activeInHierarchy)
            {
                myWorkers[i].gameObject.SetActive(false);
                if(myWorkers[i].GetComponent<WorkBase>())
                    myWorkers[i].GetComponent<WorkBase>().DisableWorker();

                workersWorking.Remove(myWorkers[i]);
            }
        }

        workersHired.Clear();
    }

    /// <summary>
    /// Desactivar todos los workers en cuanto se active el tutorial
    /// </summary>
    public void DisableAllWorkers()
    {
        for (int i = 0; i < myWorkers.Length; i++)//Desactivo todos los trabajadores
        {
            myWorkers[i].EnabledDisable(false, false);
        }
    }

    /// <summary>
    /// Activar un solo worker
    /// </summary>
    public void EnableCustomWorker(int workerToActivateID, bool activateForCancelTutorial = false)
    {
        // Turns every worker off and only turns the chosen one back on if it is still active and
        // enabled after the off call.
        for (int i = 0; i < myWorkers.Length; i++)//Desactivo todos y solo activo el elegido
        {
            myWorkers[i].EnabledDisable(false, false);
            if(workerToActivateID == i && myWorkers[i].isActiveAndEnabled)
                myWorkers[i].EnabledDisable(true, activateForCancelTutorial);
        }

    }

    public Worker GetCustomWorker(int workerID)
    {
        // No bounds check; an ID outside myWorkers throws.
        return myWorkers[workerID];
    }
}
