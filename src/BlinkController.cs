using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a character blink: while enabled, the closed eyes show for a moment every few seconds.
/// </summary>
public class BlinkController : MonoBehaviour
{
    [SerializeField] private GameObject closedEyes;
    [Tooltip("Segundos mínimos y máximos entre parpadeos")]
    [SerializeField] private Vector2 timeBetweenBlinks = new Vector2(2, 5);
    [SerializeField] private float blinkTime = 0.15f;

    public void EnabledDisable(bool enable)
    {
        StopAllCoroutines();
        closedEyes.SetActive(false);

        if (enable)
        {
            StartCoroutine(Blink());
        }
    }

    private IEnumerator Blink()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(timeBetweenBlinks.x, timeBetweenBlinks.y));
            closedEyes.SetActive(true);
            yield return new WaitForSeconds(blinkTime);
            closedEyes.SetActive(false);
        }
    }
}
