using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// World object that stores item IDs in its SaveObjectHelper and opens the container menu when
/// clicked.
/// </summary>
public class ItemContainer : MonoBehaviour, IPointerClickHandler
{
    public string _itemContainerUIName;
    public int containerSlots;
    public Text _itemUIName;
    public string[] _presetItemContainerItems;
    public bool _isPouch;

    public bool _isSelectable = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        //don't allow to open inventory in multiplayer
        if (!SceneManager.GetActiveScene().name.Equals("MultiplayerScene") && _isSelectable)
        {
            InteractMenuController.instance.showInteractMenuShipShop(eventData.pointerCurrentRaycast.gameObject);
        }
    }

    /// <summary>
    /// Keeps the name in SaveObjectHelper so it is saved along with the contents.
    /// </summary>
    public void setUIName(string itemContainerUIName){
        _itemContainerUIName = itemContainerUIName;
        GetComponent<SaveObjectHelper>().itemContainerUIName =  itemContainerUIName;
        if(_itemUIName != null)
            _itemUIName.text = itemContainerUIName;
    }

    /// <summary>
    /// Preset items are added only to a new container with an empty list; one restored from a save
    /// (wasBuilt) keeps its saved contents, even when emptied. A saved UI name replaces the
    /// inspector name.
    /// </summary>
    void Start()
    {
        if (GetComponent<SaveObjectHelper>()._itemContainerItems.Count <= 0 && _presetItemContainerItems.Length > 0 && !GetComponent<SaveObjectHelper>().wasBuilt)
        {
            for (int i = 0; i < _presetItemContainerItems.Length; i++)
            {
                GetComponent<SaveObjectHelper>()._itemContainerItems.Add(_presetItemContainerItems[i]);
            }
        }
        GetComponent<SaveObjectHelper>().containerSlots = containerSlots;

        if (!string.IsNullOrEmpty(GetComponent<SaveObjectHelper>().itemContainerUIName))
        {
            _itemContainerUIName = GetComponent<SaveObjectHelper>().itemContainerUIName;
            if (_itemUIName != null)
                _itemUIName.text = GetComponent<SaveObjectHelper>().itemContainerUIName;
        }
    }
}
