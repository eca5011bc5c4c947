using UnityEngine;

/// <summary>
/// A character who cannot keep still: it walks back and forth between two points.
/// </summary>
public class RestlessCharacter : MonoBehaviour
{
    [SerializeField] private float speed = 2f;

    private Vector3 from;
    private Vector3 to;
    private bool initialized;

    public void Initialize(Vector3 from, Vector3 to)
    {
        this.from = from;
        this.to = to;
        transform.position = from;
        initialized = true;
    }

    private void Update()
    {
        if (!initialized)
            return;

        transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);

        // At either end it turns back toward the other.
        if (transform.position == to)
        {
            to = from;
            from = transform.position;
        }
    }
}
