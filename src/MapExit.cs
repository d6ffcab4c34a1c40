/*
 * Counts down and loads the MainMenu scene when a Player-tagged collider stays inside this trigger
 * for five seconds. Entering starts the countdown coroutine once; leaving clears _isPlayerInside
 * and stops all coroutines on this component, which cancels the scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapExit : MonoBehaviour {

    /// <summary>
    /// Prevents a second countdown from starting while the player is already inside.
    /// </summary>
    private bool _isPlayerInside;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && (!_isPlayerInside))
        {
            _isPlayerInside = true;
            StartCoroutine(moveOutOfMap());
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            _isPlayerInside = false;
            StopAllCoroutines();
        }
    }

    IEnumerator moveOutOfMap()
    {
        NotificationController.Instance.showNotification("Exiting map in 5...");
        yield return new WaitForSeconds(1f);
        // Each check after a wait skips the message if the player has left during that second.
        if (_isPlayerInside)
        {
            NotificationController.Instance.showNotification("Exiting map in 4...");
        }
        yield return new WaitForSeconds(1f);
        if (_isPlayerInside)
        {
            NotificationController.Instance.showNotification("Exiting map in 3...");
        }
        yield return new WaitForSeconds(1f);
        if (_isPlayerInside)
        {
            NotificationController.Instance.showNotification("Exiting map in 2...");
        }
        yield return new WaitForSeconds(1f);
        if (_isPlayerInside)
        {
            NotificationController.Instance.showNotification("Exiting map in 1...");
        }
        yield return new WaitForSeconds(1f);
        if (_isPlayerInside)
        {
            // Reached five seconds after entry, one second per WaitForSeconds.
            SceneManager.LoadScene("MainMenu");
        }
    }
}
