/*
 * Holds one quest row's UI references plus copies of its index and requirements. The three setters
 * show an item icon through overrideSprite, leaving each Image's own sprite in place.
 * QuestController fills every field when it builds the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestUIListItem : MonoBehaviour {

    public Image _questItem1;
    public Image _questItem2;
    public Image _questItem3;
    public Button _completeQuest;
    public Text _questItemTitle;
    public Text _questItem1Text;
    public Text _questItem2Text;
    public Text _questItem3Text;
    public Text _goldText;
    public int _questIndex;
    public int _questItem1Req;
    public int _questItem2Req;
    public int _questItem3Req;

    public void setQuestItemOne(Sprite sprite) {
        _questItem1.overrideSprite = sprite;
    }
    public void setQuestItemTwo(Sprite sprite) {
        _questItem2.overrideSprite = sprite;
    }
    public void setQuestItemThree(Sprite sprite) {
        _questItem3.overrideSprite = sprite;
    }
}
