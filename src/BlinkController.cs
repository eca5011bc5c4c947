using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a character blink: while enabled and shown, the closed eyes show for a moment every few seconds.
/// </summary>
public class BlinkController : MonoBehaviour
{
    [SerializeField] private GameObject closedEyes;
    [Tooltip("Segundos mínimos y máximos entre parpadeos")]
    [SerializeField] private Vector2 timeBetweenBlinks = new Vector2(2, 5);
    [SerializeField] private float blinkTime = 0.15f;
    private bool blinking;

    public void EnabledDisable(bool enable)
    {
        blinking = enable;
        StopAllCoroutines();
        closedEyes.SetActive(false);

        if (enable && isActiveAndEnabled)
        {
            StartCoroutine(Blink());
        }
    }

    // A hidden object's coroutines stop, so blinking starts again when it is shown.
    private void OnEnable()
    {
        EnabledDisable(blinking);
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
