using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Base job component added to a Worker: runs a timed progress bar, builds up stock to maxStocks,
/// then waits in the Ready state to be collected.
/// </summary>
public class WorkBase : MonoBehaviour
{
    //Informacion general de todos los trabajadores
    public WorkPlace myWorkPlace;
    public float workProgress;

    /// <summary>
    /// Lo uso para saber si ya deje el trabajo en progreso
    /// </summary>
    private bool inProgress, 
                 inTutorial;
    [SerializeField]
    private bool inPosition;
    private BoxCollider actionCollider;//Desactivar el click del trabajador cuando esten realizando su función y activarlos de nuevo al acabar
    private Image adviceImage,//Imagen del asistente
                  symbolImage,//Imagen del sílimbolo
                  progressImage;//Imagen del progreso (barra de carga circular)
    private GameObject myStocksImages;
    private int maxStocks, stocks;
    private Worker myWorker;
    private Sprite[] symbolsSprites;//Arreglo de todos los sprites de los sílimbolos
    private float initialTimeProgress;
    private protected AnimatorAI animAi; 

    protected virtual void Awake()
    {
        myWorker = GetComponent<Worker>();
        actionCollider = GetComponent<BoxCollider>();
        animAi = GetComponentInChildren<AnimatorAI>();

        // The UI children are activated before GetComponentInChildren, which skips inactive
        // objects; the hierarchy must be child 0 > child 0 Image with progress at 0 and symbol at
        // 1.
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        adviceImage = GetComponentInChildren<Image>();        
        progressImage = adviceImage.transform.GetChild(0).GetComponent<Image>();
        symbolImage = adviceImage.transform.GetChild(1).GetComponent<Image>();
        myStocksImages = transform.GetChild(0).GetChild(1).gameObject;

        adviceImage.gameObject.SetActive(false);
        progressImage.gameObject.SetActive(false);

        // The house keeper and care jobs give one stock per collection; the others give up to
        // three and show the stock icons.
        if (this is HouseKeeper || this is SicknessCare)
            maxStocks = 1;
        else
            maxStocks = 3;
    }

    protected virtual void Update()
    {
        if(inProgress)//Si estan trabajando la barra de progreso comenzara a avanzar
        {
            // Fill goes from 1 down to 0, so with 10 s of work and 4 s left the bar shows 0.4.
            progressImage.fillAmount = workProgress / initialTimeProgress;

            if (!inTutorial)
                workProgress -= Time.deltaTime;

            // Clamped so a frame overshoot does not leave a negative value, which would restart
            // the timer in the next BeginAction.
            if (workProgress <= 0)
            {
                workProgress = 0;
                EndAction();
            }
        }
    }

    public virtual void Initialized()//En caso de que sea sicknesscare, houde keeper este al llegar comenzar a trabajar
    {
        //Si era el vendedor
        if(this is Selling)
        {
            //Si habia en esa planta stoks comience
            if(myWorkPlace && myWorkPlace.stocks > 0)
                BeginAction();
            else//Sino, inicialize el trabajo del vendedor quien es el que espera hasta que le den suficiente agua
            {
                adviceImage.gameObject.SetActive(true);
                adviceImage.GetComponent<BoxCollider>().enabled = true;

                if(!inPosition)
                    SetPositionToWork();

                myWorker.myCurrentState = Worker.myStates.Ready;
                symbolsSprites = myWorker.GetSymbolSprites();
                symbolImage.sprite = symbolsSprites[8];
            }
        }
        else//Sino stili el mismo
            BeginAction();

        //Obtengo el sprite de los sílimbolos e invoco el sprite del sílimbolo correspondiente
        symbolsSprites = myWorker.GetSymbolSprites();
        switch (myWorker.myCurrentWork)
        {
            case Works.Harvest:
                symbolImage.sprite = symbolsSprites[5];
                break;
            case Works.CollectBasket:
                symbolImage.sprite = symbolsSprites[3];
                break;
            case Works.HouseKeeping:
                symbolImage.sprite = symbolsSprites[6];
                break;
            case Works.Selling:
                symbolImage.sprite = symbolsSprites[8];
                break;
            case Works.SicknessCare:
                symbolImage.sprite = symbolsSprites[1];
                break;
        }
    }

    /// <summary>
    /// Metodo que solo es invocado cuando se carga el juego y estaban los trabajadores contratados y si estaban trabajando
    /// vuelven a el estado que les pertenecia
    /// </summary>
    /// <param name="beforeState"></param>
    public void LoadedWorker(Worker.myStates beforeState)
    {
        adviceImage = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        symbolImage = adviceImage.transform.GetChild(1).GetComponent<Image>();
        symbolsSprites = myWorker.GetSymbolSprites();

        switch (beforeState)
        {
            case Worker.myStates.Working:
                Initialized();
                break;
            case Worker.myStates.Ready:
                switch (myWorker.myCurrentWork)
                {
                    case Works.Harvest:
                        symbolImage.sprite = symbolsSprites[5];
                        break;
                    case Works.CollectBasket:
                        symbolImage.sprite = symbolsSprites[3];
                        break;
                    case Works.HouseKeeping:
                        symbolImage.sprite = symbolsSprites[6];
                        break;
                    case Works.Selling:
                        symbolImage.sprite = symbolsSprites[8];
                        break;
                    case Works.SicknessCare:
                        symbolImage.sprite = symbolsSprites[1];
                        break;
                }
                // Ready is rebuilt with the loaded stock, without counting a finished cycle, and
                // a new cycle starts when below the maximum.
                animAi.DeactiveAnimations();
                inProgress = false;
                SetStocks(stocks);
                adviceImage.gameObject.SetActive(true);
                progressImage.gameObject.SetActive(false);
                myWorker.myCurrentState = Worker.myStates.Ready;
                actionCollider.enabled = true;
                if (stocks < maxStocks && (!(this is Selling) || myWorkPlace.stocks > 0))
                    BeginAction();
                break;
        }
    }

    /// <summary>
    /// Desactivar los workers cuando estemos en el tutorial
    /// </summary>
    /// <param name="finishWork"></param>
    public void SetForTutorial(bool finishWork = false, bool cancelTutorial = false, WorkPlace currentWorkPlace = null)
    {
        if (finishWork)
        {
            // Set to 2 so the EndAction below, with inTutorial usually set, ends at 3.
            stocks = 2;
            if (currentWorkPlace)
                currentWorkPlace.SetForTutorial();

            EndAction();
        }
        else if (!cancelTutorial)
            inTutorial = true;
        else
            inTutorial = false;
    }

    /// <summary>
    /// Este metodo pone al trabajador en su posicion de trabajo
    /// </summary>
    void SetPositionToWork()
    {
        // Flag is set first so the position offset is applied only once per placement.
        inPosition = true;
        GetComponent<NavMeshAgent>().enabled = false;
        float posX = 0;
        float posZ = 0;
        switch (myWorkPlace.workPlaceType)
        {
            case Works.Harvest:
                posX = 0.5f;
                posZ = 1;
                break;
            case Works.CollectBasket:
                posX = 0.5f;
                posZ = 0.5f;
                break;
            case Works.SicknessCare:
                posX = -0.7f;
                posZ = 1;
                break;
            case Works.HouseKeeping:
                posX = 0.7f;
                posZ = 1;
                break;
            case Works.Selling:
                posX = 0.4f;
                posZ = 1;
                break;
            case Works.vagabond:

                break;
        }

        float posY = transform.localPosition.y;
        // Moves the worker along local Y by posX, not along X; posY is updated as well.
        LeanTween.moveLocalY(gameObject, posY += posX, 1);
        LeanTween.moveLocalZ(gameObject, transform.localPosition.z + posZ, 1);

        // Turns the worker to face the work place; at an equal X it keeps its facing.
        if (transform.position.x < myWorkPlace.transform.position.x)
            GetComponent<FollowAI>().Rotate(true);
        if (transform.position.x > myWorkPlace.transform.position.x)
            GetComponent<FollowAI>().Rotate(false);
    }

    /// <summary>
    /// Este metodo es el que activa los distintos tipos de trabajo
    /// </summary>
    protected virtual void BeginAction()
    {
        if(maxStocks == 3)
            myStocksImages.SetActive(true);

        //Antes de comenzar a trabajar, cambie mi estado a trabajando y le informe a su cartel
        if (myWorkPlace && myWorkPlace.workPlaceType == Works.SicknessCare)
            GetComponent<NavMeshAgent>().enabled = false;
        
        if(myWorkPlace)
            myWorkPlace.SetWorkerHere(true);

        //Si no fue el sickness care, lo pongo en posición respectivo para entrar a trabajar
        if (myWorkPlace && myWorkPlace.workPlaceType != Works.SicknessCare && !inPosition)
            SetPositionToWork();

        //Active las dos imagenes
        adviceImage.gameObject.SetActive(true);
        progressImage.gameObject.SetActive(true);

        //Si workProgress es 0 antes de iniciar, eso quiere decir que no hay trabajo en progreso, entonces en el primero actualice
        //para que me invoque el tiempo en el que se demorar el progreso, entonces como el primero ya estaria inicializado por el
        //if principal, solo invoca el progressAction
        if (workProgress <= 0)
        {
            workProgress = myWorker.GetWorkTime();
            initialTimeProgress = workProgress;
        }

        ProgressAction();
    }   

    /// <summary>
    /// Metodo que activa el inProgress para que a partir de esa siguiente linea este trabajando
    /// </summary>
    protected virtual void ProgressAction()
    {
        inProgress = true;
    }

    /// <summary>
    /// Cuando workProgress llegue a 0 este mtodo sera invocado
    /// </summary>
    protected virtual void EndAction()
    {
        animAi.DeactiveAnimations();
        inProgress = false;//Le aviso al update que deje quietico la barra de progreso
        // Outside the tutorial stock goes up by one; inside the tutorial it jumps to 3 whatever
        // maxStocks is.
        stocks = inTutorial ? 3 : stocks + 1;//Le añado un stock (si estoy en el tutorial llevelo a el maximo)

        SetStocks(stocks);//Llame al cartelito para que me actualice

        //Vuelva a activar y actualice
        adviceImage.gameObject.SetActive(true);
        progressImage.gameObject.SetActive(false);
        myWorker.myCurrentState = Worker.myStates.Ready;
        actionCollider.enabled = true;

        // Notifies the worker before deciding whether to loop, so listeners see every finished
        // cycle.
        myWorker.WorkCompleted();

        //Si estuve vendiendo reparta los recursos y reinicielo, esto tiene una condición especial, solo iniciarlo si lo que enviaron
        //al worker stock sea menor a los maximos stocks y el stock del plant sea mayor a 0
        if (this is Selling)
        {
            // The seller uses up work place resources on every cycle and only continues while it
            // is below the maximum and the work place still has stock.
            myWorkPlace.RestResources();
            if(stocks < maxStocks && myWorkPlace.stocks > 0)
                BeginAction();
        }
        else
        if (stocks < maxStocks)//Si no llena su stock maximo entonces vuelva a reiniciar el progreso
            BeginAction();
    }

    /// <summary>
    /// Llame este metodo cuando el stock maximo llegue
    /// </summary>
    public virtual void Recollected()
    {
        if (this is Selling)
        {
            if (myWorkPlace.stocks > 0)
                BeginAction();
        }
        else if(stocks < 3)
        {
            adviceImage.GetComponent<BoxCollider>().enabled = true;
            BeginAction();
        }
    }

    public int GetStocks()
    {
        return stocks;//Obtener el stock
    }

    /// <summary>
    /// Este metodo es invocado cuando ya acumulo stock Progress y este me actualiza los estocks
    /// </summary>
    public void SetStocks(int numberOfStacks)
    {
        stocks = numberOfStacks;

        for (int i = 0; i < myStocksImages.transform.childCount; i++)
        {
            // Icons below the count show the filled sprite and the rest the empty one; the sprites
            // are loaded from Resources on every call.
            if(i < numberOfStacks)
                myStocksImages.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            else
                myStocksImages.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_2");
        }
    }

    /// <summary>
    /// Me cancela el progreso actual de el worker y lo libera (virtual esta en varios scripts cada uno tiene su particularidad)
    /// </summary>
    public virtual void StopWorker()
    {
        animAi.DeactiveAnimations();
        inProgress = false;
        // Cancelling throws away all stock, but workProgress is kept, so the next BeginAction
        // resumes the old timer.
        stocks = 0;//Me reinicia stocks a 0
        SetStocks(stocks);

        adviceImage.gameObject.SetActive(false);
        GetComponent<NavMeshAgent>().enabled = true;

        if (myWorkPlace)
            myWorkPlace.SetWorkerHere(false);

        progressImage.gameObject.SetActive(false);
        actionCollider.enabled = true;
        GetComponentInChildren<AnimatorAI>().DeactiveAnimations();

        if (maxStocks == 3)
            myStocksImages.SetActive(false);
    }

    /// <summary>
    /// Deshabilitar e dinicie todo el contendio de trabajador y lo destruya
    /// </summary>
    public void DisableWorker()
    {
        //Dentini todos los componentes, retire la barra de carga y destruya este componente para que solo quede el Worker
        progressImage.fillAmount = 0;
        adviceImage.gameObject.SetActive(false);
        progressImage.gameObject.SetActive(false);
        GetComponentInChildren<AnimatorAI>(true).DeactiveAnimations();
        if(myWorkPlace)
            myWorkPlace.DisableWorkPlace(true);

        //Vuelva a desactivar el imagen de stocksno respectivo 
        if (maxStocks == 3)
            myStocksImages.SetActive(false);

        // Removes only this job component and leaves the Worker object in place.
        Destroy(this);
    }
}
