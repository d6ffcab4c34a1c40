/*
 * Drives one production button: Start shows its label and icon and wires a click that plays the UI
 * click sound, then passes _invName to addObjectToProduce on the interact menu's
 * producible-building panel. Six resource slots, each an image with text and required-count
 * fields, can be revealed by the setters, which show the slot and override its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProdItemUI : MonoBehaviour
{

    public string buttonName;
    public string _invName;
    public Sprite _objectIcon;

    public Image _innerImage;
    public Image _resItem1;
    public Image _resItem2;
    public Image _resItem3;
    public Image _resItem4;
    public Image _resItem5;
    public Image _resItem6;

    public Text _resItem1Text;
    public Text _resItem2Text;
    public Text _resItem3Text;
    public Text _resItem4Text;
    public Text _resItem5Text;
    public Text _resItem6Text;
    public int _resItem1Req;
    public int _resItem2Req;
    public int _resItem3Req;
    public int _resItem4Req;
    public int _resItem5Req;
    public int _resItem6Req;

    public void setQuestItemOne(Sprite sprite)
    {
        _resItem1.gameObject.SetActive(true);
        _resItem1.overrideSprite = sprite;
    }

    public void setQuestItemTwo(Sprite sprite)
    {
        // Only the second slot is null-checked, so it may be left unassigned; the other setters
        // need their image set in the inspector.
        if (_resItem2 != null)
        {
            _resItem2.gameObject.SetActive(true);
            _resItem2.overrideSprite = sprite;
        }
    }

    public void setQuestItemThree(Sprite sprite)
    {
        _resItem3.gameObject.SetActive(true);
        _resItem3.overrideSprite = sprite;
    }

    public void setQuestItemFour(Sprite sprite)
    {
        _resItem4.gameObject.SetActive(true);
        _resItem4.overrideSprite = sprite;
    }

    public void setQuestItemFive(Sprite sprite)
    {
        _resItem5.gameObject.SetActive(true);
        _resItem5.overrideSprite = sprite;
    }

    public void setQuestItemSix(Sprite sprite)
    {
        _resItem6.gameObject.SetActive(true);
        _resItem6.overrideSprite = sprite;
    }


    // Start is called before the first frame update
    void Start()
    {
        // The first Text found on this object or its children receives the label, so hierarchy
        // order decides which text is used.
        GetComponentInChildren<Text>().text = buttonName;
        if (_innerImage != null)
        {
            _innerImage.overrideSprite = _objectIcon;
        }

        GetComponent<Button>().onClick.AddListener(() =>
        {
            FindObjectOfType<UIHelper>().buttonClickSound();
            produceItem(_invName);
        });
    }

    public void produceItem(string produce)
    {
        // With no controller instance or no object being interacted with, the click has no effect.
        if (InteractMenuController.instance != null
            && InteractMenuController.instance.interactingObject != null)
        {
            InteractMenuController.instance._producableBuildingUI.GetComponent<ProducableBuildingInfoUI>().addObjectToProduce(produce, true);
        }
    }

}
