/*
 * Scrolls an object toward negative x at speed units per second on each unpaused frame, then calls
 * Desappear once its local x reaches posXToDesappear (default -25).
 */
using UnityEngine;

public class HorseMovingBase : MonoBehaviour
{
    [SerializeField] protected float posXToAppear;
    [SerializeField] protected float posXToInstantiate;
    [SerializeField] protected float posXToDesappear = -25;

    public float speed;
    public bool pause;

    protected virtual void Awake()
    {

    }

    public virtual void Initialize(bool overrideSpeed = false)
    {

    }

    protected virtual void Update()
    {
        if (pause)
            return;

        transform.Translate(Time.deltaTime * -speed, 0, 0);

        if (transform.localPosition.x <= posXToDesappear)
        {
            Desappear();
        }
    }

    protected virtual void Desappear()
    {
        // Obstacles are only disabled, so their GameObject stays in the scene; any other object is
        // destroyed.
        if (this is HorseObstaculeController)
        {
            this.enabled = false;
            return;
        }

        Destroy(gameObject);
    }
}
