using UnityEngine;

public class PortalController : MonoBehaviour {

    public string _sceneToLoad;
    public GameObject _dialogPrefab;
    private GameObject go;

    void OnTriggerEnter(Collider other)
    {
        // A null go limits each portal to one dialog. Once the dialog is destroyed, go compares
        // equal to null again and re-entry can open a new one.
        if (other.tag == "Player" && go == null)
        {
           go = Instantiate(_dialogPrefab, new Vector3(0,0,0), Quaternion.identity);
           go.GetComponent<DialogController>()._title.text = "Enter the portal?";
            // Yes loads the target scene, then destroys every DialogController in the scene, not
            // just this portal's.
            go.GetComponent<DialogController>()._yesButton.onClick.AddListener(() => {
                FindObjectOfType<UIHelper>().buttonClickSound();
                GameController gameController = FindObjectOfType<GameController>();
                gameController.goToLevelImmidiate(_sceneToLoad);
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
            // Leaving the trigger closes every open dialog in the scene, whatever opened it.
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
