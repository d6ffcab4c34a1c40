/*
 * Fades a UI Text's alpha from minimum to maximum over duration seconds, timed from Start, in
 * either black or a yellow tint.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeObj : MonoBehaviour {
    public float minimum = 0.0f;
    public float maximum = 1.0f;
    public float duration = 5.0f;
    private float startTime;
    public bool isBlack;
    public Text sprite;

    void Start()
    {
        sprite = GetComponent<Text>();
        startTime = Time.time;       
    }

    void Update()
    {
        // SmoothStep clamps t, so once duration has passed the alpha stays at maximum; with the
        // defaults, at 2.5 seconds t is 0.5 and the alpha is 0.5.
        float t = (Time.time - startTime) / duration;
        if (isBlack == true)
        {
            sprite.color = new Color(0f, 0f, 0f, Mathf.SmoothStep(minimum, maximum, t));
        } else
        {
            // Color takes components from 0 to 1, hence the division by 255.
            sprite.color = new Color(255f / 255f, 216f / 255f, 0f, Mathf.SmoothStep(minimum, maximum, t));
        }
    }
}
