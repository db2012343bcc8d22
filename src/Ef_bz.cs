/*
 * Hides an effect object once duration seconds have passed and resets its timer, so a pooled copy
 * can be shown again.
 */
using UnityEngine;

public class Ef_bz : MonoBehaviour
{
    public float duration;

    private float t;

    private void Update()
    {
        t += Time.deltaTime;
        if (t > duration)
        {
            gameObject.SetActive(false);
            t = 0;
        }
    }
}
