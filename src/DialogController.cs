using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Yes/no dialog. Callers add the yes action and destroy the dialog themselves; no just closes it.
/// </summary>
public class DialogController : MonoBehaviour
{
    public Text _title;
    public Text _desc;
    public Button _yesButton;
    public Button _noButton;

    void Awake()
    {
        _noButton.onClick.AddListener(() => Destroy(gameObject));
    }
}
