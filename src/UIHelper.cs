/*
 * Plays the shared click sound, and on Awake attaches it to every Button found except those named
 * Shoot_Button or PickUp_Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelper : MonoBehaviour
{
    public AudioClip _buttonSound;
    // Use this for initialization
    void Awake()
    {
        // Attaches a sound event to all buttons.
        foreach (Button btn in FindObjectsOfType<Button>())
        {
            if (!btn.gameObject.name.Equals("Shoot_Button") && !btn.gameObject.name.Equals("PickUp_Button"))
                btn.onClick.AddListener(delegate { buttonClickSound(); });
        }
    }

    public void buttonClickSound()
    {
        GetComponent<AudioSource>().PlayOneShot(_buttonSound, 1f);
    }
}
