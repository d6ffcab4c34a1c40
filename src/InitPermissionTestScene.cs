/*
 * Decides at startup whether to continue. With external storage read permission it loads the main
 * menu scene asynchronously; otherwise it shows an error dialog and stays in this scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class InitPermissionTestScene : MonoBehaviour
{
    public GameObject _dialogUIGO;

    void Start()
    {
        if (UniAndroidPermission.IsPermitted(AndroidPermission.READ_EXTERNAL_STORAGE))
        {
            SceneManager.LoadSceneAsync("MainMenu");
        }
        else
        {
            GameObject dialog = Instantiate(_dialogUIGO, transform.position, Quaternion.identity);
            DialogController dialogService = dialog.GetComponent<DialogController>();

            dialogService._title.text = "Error!";
            dialogService._desc.text = "The game can not save the game without storage permission";
            // Both answer buttons are hidden, so the message offers no yes or no choice.
            dialogService._yesButton.gameObject.SetActive(false);
            dialogService._noButton.gameObject.SetActive(false);
        }
    }
}
