using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short message in the notification panel for a few seconds; a newer message replaces the
/// shown one and restarts the timer.
/// </summary>
public class NotificationController : MonoBehaviour
{
    public static NotificationController Instance;

    public GameObject _notificationPanel;
    public Text _notificationText;

    void Awake()
    {
        Instance = this;
    }

    public void showNotification(string text)
    {
        Debug.Log(text);
        _notificationText.text = text;
        _notificationPanel.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(hideNotification());
    }

    private IEnumerator hideNotification()
    {
        yield return new WaitForSeconds(3f);
        _notificationPanel.SetActive(false);
    }
}
