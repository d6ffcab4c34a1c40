/*
 * Offers a confirmation dialog when a Player-tagged collider enters the trigger and loads
 * _sceneToLoad if the player accepts. The yes button plays a click sound, asks the GameController
 * to switch level, then destroys every DialogController in the scene. Leaving the trigger also
 * destroys every dialog, including any not opened by this portal.
 */
using UnityEngine;

public class PortalController : MonoBehaviour {

    public string _sceneToLoad;
    public GameObject _dialogPrefab;
    private GameObject _dialog;

    void OnTriggerEnter(Collider other)
    {
        // A null _dialog limits each portal to one dialog. Once the dialog is destroyed, _dialog
        // compares equal to null again and re-entry can open a new one.
        if (other.tag == "Player" && _dialog == null)
        {
           // Spawned at the world origin; the prefab needs a DialogController with _title and
           // _yesButton set.
           _dialog = Instantiate(_dialogPrefab, new Vector3(0,0,0), Quaternion.identity);
           _dialog.GetComponent<DialogController>()._title.text = "Enter the portal?";
            // The lambda reads _sceneToLoad when clicked rather than when added, so a later change
            // to the field changes which scene loads.
            _dialog.GetComponent<DialogController>()._yesButton.onClick.AddListener(() => {
                FindObjectOfType<UIHelper>().buttonClickSound();
                FindObjectOfType<GameController>().goToLevelImmidiate(_sceneToLoad);
                DialogController[] dialogs = FindObjectsOfType<DialogController>();
                if (dialogs != null && dialogs.Length > 0)
                {

                    foreach (DialogController dialog in dialogs)
                    {
                        Destroy(dialog.gameObject);
                    }
                }
            });              
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            DialogController[] dialogs = FindObjectsOfType<DialogController>();
            if (dialogs != null && dialogs.Length > 0)
            {

                foreach (DialogController dialog in dialogs)
                {
                    Destroy(dialog.gameObject);
                }
            }
        }
    }
}
