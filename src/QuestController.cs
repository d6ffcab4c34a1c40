/*
 * Keeps a panel of quest rows in step with the saved quest list on Game.current; each row asks for
 * amounts of three inventory items in exchange for gold. On enable it rebuilds rows from saved
 * quests when the panel is empty, tops the panel up to three rows with new random quests, and
 * refreshes every row's owned counts. Rows and saved entries are linked only through a shared
 * _questIndex, which completeQuest uses to find the saved quest, check the counts, pay out gold
 * and take the items out of Game.current.inventoryItems. Owned counts come from matching item
 * names in that string list, and setQuestItemOwnedValue colours them red or green, which
 * completeQuest then reads back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuestController : MonoBehaviour {
    /// <summary>
    /// Exclusive upper bound for requirement amounts: with 6, each amount drawn is 3, 4 or 5.
    /// </summary>
    public int _maxQuestItemCount = 6;

    public GameObject _questListUIGO;
    public GameObject _questList;

    public GameObject[] _possibleQuestItems;

    private GameObject _player;
    private PlayerInventory playerInventory;

    private void Start()
    {
        // Needs the scene object named PlayerMax; its inventory is restacked after a quest is
        // completed.
        _player = GameObject.Find("PlayerMax");
        playerInventory = _player.GetComponent<PlayerControllerManager>()._playerInventory;
    }

    /// <summary>
    /// Scratch lists refilled by each setQuestItemOwnedValue call, so they hold only the values of
    /// the latest call.
    /// </summary>
    public List<string> _hasAllRes = new List<string>();
    public List<int> _doesNotAllRes = new List<int>();
    public List<int> _hasAllResColor = new List<int>();

    private void OnEnable()
    {
        if (Game.current != null)
        {
            // Saved quests become rows only when the panel is empty, so re-enabling does not
            // duplicate rows.
            if(_questList.transform.childCount == 0) {
                if(Game.current.questItems != null && Game.current.questItems.Count > 0) {
                    for(int i = 0; i < Game.current.questItems.Count; i++) {
                        createStoredQuestItem(i, Game.current.questItems[i]);
                    }
                }
            }
            if(_questList.transform.childCount < 3) {
                // Starts from the current row count, so only the rows missing up to three are
                // created; each call also adds a saved entry.
                for(int i = _questList.transform.childCount; i < 3; i++) {
                    createQuestItem(i);
                }
            }
        }

        if(_questList.transform.childCount > 0) {
            foreach (Transform child in _questList.transform) {
                QuestUIListItem questUIListItem = child.gameObject.GetComponent<QuestUIListItem>();
                // Each row's saved quest is found by index to learn which three items it needs;
                // the requirement shown comes from the row itself.
                QuestItemData questItem = Game.current.questItems.Find(q => q._questIndex == questUIListItem._questIndex);

                // Owned counts may have changed since the row was built, so each slot's text is
                // recomputed.
                foreach(GameObject iObj in _possibleQuestItems) {
                    if(iObj != null && iObj.GetComponent<InventoryItem>()._inventoryItemID.Equals(questItem._questItem1)) {
                        setQuestItemOwnedValue(questUIListItem._questItem1Text, iObj.GetComponent<InventoryItem>(), questUIListItem._questItem1Req);
                        break;
                    }
                }

                foreach(GameObject iObj in _possibleQuestItems) {
                    if(iObj != null && iObj.GetComponent<InventoryItem>()._inventoryItemID.Equals(questItem._questItem2)) {
                        setQuestItemOwnedValue(questUIListItem._questItem2Text, iObj.GetComponent<InventoryItem>(), questUIListItem._questItem2Req);
                        break;
                    }
                }

                foreach(GameObject iObj in _possibleQuestItems) {
                    if(iObj != null && iObj.GetComponent<InventoryItem>()._inventoryItemID.Equals(questItem._questItem3)) {
                        setQuestItemOwnedValue(questUIListItem._questItem3Text, iObj.GetComponent<InventoryItem>(), questUIListItem._questItem3Req);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a row from a saved quest; unlike createQuestItem it adds nothing to
    /// Game.current.questItems.
    /// </summary>
    private void createStoredQuestItem(int i, QuestItemData questItem) {
        GameObject questListItem = Instantiate(_questListUIGO, transform.position, Quaternion.identity);
        questListItem.transform.SetParent(_questList.transform, false);

        QuestUIListItem questUIListItem = questListItem.GetComponent<QuestUIListItem>();
        // The listener captures this row's object, so each button completes only its own row.
        questUIListItem._completeQuest.GetComponent<Button>().onClick.AddListener(() => {
            FindObjectOfType<UIHelper>().buttonClickSound();
            completeQuest(questListItem);
        });
        questUIListItem._goldText.text = "" + questItem._gold;
        // The row keeps the saved quest's own index, which completeQuest looks it up by.
        questUIListItem._questIndex = questItem._questIndex;
        questUIListItem._questItem1Req = questItem._questItem1Req;
        questUIListItem._questItem2Req = questItem._questItem2Req;
        questUIListItem._questItem3Req = questItem._questItem3Req;

        // Each slot's icon and owned-count text come from the first possible quest item with a
        // matching ID; an ID with no match leaves that slot unset.
        foreach(GameObject iObj in _possibleQuestItems) {
            if(iObj != null && iObj.GetComponent<InventoryItem>()._inventoryItemID.Equals(questItem._questItem1)) {
                InventoryItem iItem1 = iObj.GetComponent<InventoryItem>();
                questUIListItem.setQuestItemOne(iItem1._inventroyUI);
                setQuestItemOwnedValue(questUIListItem._questItem1Text, iItem1, questItem._questItem1Req);
                break;
            }
        }

        foreach(GameObject iObj in _possibleQuestItems) {
            if(iObj != null && iObj.GetComponent<InventoryItem>()._inventoryItemID.Equals(questItem._questItem2)) {
                InventoryItem iItem2 = iObj.GetComponent<InventoryItem>();
                questUIListItem.setQuestItemTwo(iItem2._inventroyUI);
                setQuestItemOwnedValue(questUIListItem._questItem2Text, iItem2, questItem._questItem2Req);
                break;
            }
        }

        foreach(GameObject iObj in _possibleQuestItems) {
            if(iObj != null && iObj.GetComponent<InventoryItem>()._inventoryItemID.Equals(questItem._questItem3)) {
                InventoryItem iItem3 = iObj.GetComponent<InventoryItem>();
                questUIListItem.setQuestItemThree(iItem3._inventroyUI);
                setQuestItemOwnedValue(questUIListItem._questItem3Text, iItem3, questItem._questItem3Req);
                break;
            }
        }
    }

    /// <summary>
    /// Creates a random quest, shows it in a new row and appends its data to the saved list; i is
    /// the row position and the starting index.
    /// </summary>
    private void createQuestItem(int i) {
        GameObject questListItem = Instantiate(_questListUIGO, transform.position, Quaternion.identity);
        questListItem.transform.SetParent(_questList.transform, false);

        QuestUIListItem questUIListItem = questListItem.GetComponent<QuestUIListItem>();
        questUIListItem._completeQuest.GetComponent<Button>().onClick.AddListener(() => {
            FindObjectOfType<UIHelper>().buttonClickSound();
            completeQuest(questListItem);
        });

        QuestItemData questItemData = new QuestItemData();
        // A new quest takes the first index no open quest holds, so completeQuest finds only it.
        while (Game.current.questItems.Exists(q => q._questIndex == i)) i++;
        questItemData._questIndex = i;
        questUIListItem._questIndex = i;

        // Items are drawn independently, so the same item can fill more than one slot.
        InventoryItem iItem = _possibleQuestItems[Random.Range(0, _possibleQuestItems.Length)].GetComponent<InventoryItem>();
        questUIListItem.setQuestItemOne(iItem._inventroyUI);
        int iitem1Amount = Random.Range(3, _maxQuestItemCount);
        questUIListItem._questItem1Req = iitem1Amount;
        setQuestItemOwnedValue(questUIListItem._questItem1Text, iItem, iitem1Amount);
        questItemData._questItem1 = iItem._inventoryItemID;
        questItemData._questItem1Req = iitem1Amount;

        InventoryItem iItem2 = _possibleQuestItems[Random.Range(0, _possibleQuestItems.Length)].GetComponent<InventoryItem>();
        questUIListItem.setQuestItemTwo(iItem2._inventroyUI);
        int iitem2Amount = Random.Range(3, _maxQuestItemCount);
        questUIListItem._questItem2Req = iitem2Amount;
        setQuestItemOwnedValue(questUIListItem._questItem2Text, iItem2, iitem2Amount);
        questItemData._questItem2 = iItem2._inventoryItemID;
        questItemData._questItem2Req = iitem2Amount;

        InventoryItem iItem3 = _possibleQuestItems[Random.Range(0, _possibleQuestItems.Length)].GetComponent<InventoryItem>();
        questUIListItem.setQuestItemThree(iItem3._inventroyUI);
        int iitem3Amount = Random.Range(3, _maxQuestItemCount);
        questUIListItem._questItem3Req = iitem3Amount;
        setQuestItemOwnedValue(questUIListItem._questItem3Text, iItem3, iitem3Amount);
        questItemData._questItem3 = iItem3._inventoryItemID;
        questItemData._questItem3Req = iitem3Amount;

        // Each item's gold worth is multiplied by the next slot's amount (the third item's by the
        // first amount), plus a base of 50: worths 10, 20, 30 with amounts 3, 4, 5 give 40 + 100 +
        // 90 + 50 = 280, which is both saved and shown.
        int goldAmount = (iItem._goldWorth * iitem2Amount) + (iItem2._goldWorth * iitem3Amount) + (iItem3._goldWorth * iitem1Amount) + 50;
        questItemData._gold = goldAmount;
        questUIListItem._goldText.text = "" + goldAmount;

        Game.current.questItems.Add(questItemData);
    }

    /// <summary>
    /// Writes " owned / needed" into text and colours the owned number red when it is short or
    /// green when it is enough. For owned 2 and needed 4, " 2 / 4" becomes " &lt;color=#ff0000&gt;2
    /// &lt;/color&gt;/ 4", and completeQuest looks for that red tag.
    /// </summary>
    private void setQuestItemOwnedValue(Text text, InventoryItem invItem, int toGet) {
        _hasAllRes.Clear();
        _hasAllResColor.Clear();
        _doesNotAllRes.Clear();

        StringBuilder sb = new StringBuilder();
        sb.Append(" ");
        sb.Append(getPlayerResouceCountForType(invItem.gameObject.name));
        sb.Append(" / ");
        sb.Append(toGet);

        if(toGet <= getPlayerResouceCountForType(invItem.gameObject.name)) {
            _hasAllRes.Add(invItem.gameObject.name);
            _hasAllResColor.Add(getPlayerResouceCountForType(invItem.gameObject.name));
        } else {
            _doesNotAllRes.Add(getPlayerResouceCountForType(invItem.gameObject.name));
        }

        text.text = sb.ToString();

        foreach(int invElem in _doesNotAllRes) {
            string replaceString = string.Format("<color=#ff0000>{0} </color>", invElem);
            // The owned number is followed by a space, so matching on the number plus a space hits
            // it and not the needed number at the end.
            text.text = text.text.Replace(invElem + " ", replaceString);
        }
        foreach(int invElem in _hasAllResColor) {
            string replaceString = string.Format("<color=#00b200>{0} </color>", invElem);
            text.text = text.text.Replace(invElem + " ", replaceString);
        }
    }

    /// <summary>
    /// Counts the entries in Game.current.inventoryItems equal to the given name, one entry per
    /// unit; returns 0 when none match.
    /// </summary>
    private int getPlayerResouceCountForType(string resName) {
        int count = 0;
        foreach(string s in Game.current.inventoryItems) {
            if(s.Equals(resName)) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Completion is allowed only when no row text contains the red tag. The row's texts are
    /// refreshed first, since another completed quest may have taken the items they counted.
    /// </summary>
    public void completeQuest(GameObject questListItem) {
        QuestUIListItem questUIListItem = questListItem.GetComponent<QuestUIListItem>();
        // The refresh uses the row's requirement fields, while the removal below uses the saved
        // quest's; both are set from the same values when the row is built.
        QuestItemData questItem = Game.current.questItems.Find(q => q._questIndex == questUIListItem._questIndex);
        foreach(GameObject iObj in _possibleQuestItems) {
            InventoryItem iItem = iObj.GetComponent<InventoryItem>();
            if(iItem._inventoryItemID.Equals(questItem._questItem1)) setQuestItemOwnedValue(questUIListItem._questItem1Text, iItem, questUIListItem._questItem1Req);
            if(iItem._inventoryItemID.Equals(questItem._questItem2)) setQuestItemOwnedValue(questUIListItem._questItem2Text, iItem, questUIListItem._questItem2Req);
            if(iItem._inventoryItemID.Equals(questItem._questItem3)) setQuestItemOwnedValue(questUIListItem._questItem3Text, iItem, questUIListItem._questItem3Req);
        }
        if(!questUIListItem._questItem1Text.text.Contains("<color=#ff0000>")
            && !questUIListItem._questItem2Text.text.Contains("<color=#ff0000>")
            && !questUIListItem._questItem3Text.text.Contains("<color=#ff0000>")) {
            foreach (QuestItemData qData in Game.current.questItems) {
                if(qData._questIndex == questUIListItem._questIndex) {
                    // The quest list changes while it is being enumerated, but the break below
                    // leaves the loop before the enumerator advances again.
                    Game.current.questItems.Remove(qData);
                    Game.current.playerGold += qData._gold;

                    foreach (GameObject iObj in _possibleQuestItems) {
                        if (iObj.GetComponent<InventoryItem>()._inventoryItemID == qData._questItem1) {
                            // Each Remove(s) drops the first entry equal to the name, so Req units
                            // are taken; the break leaves the enumeration right after the list
                            // changes.
                            foreach (string s in Game.current.inventoryItems) {
                                if (s.Equals(iObj.gameObject.name)) {
                                    for (int i = 0; i < qData._questItem1Req; i++) {
                                        Game.current.inventoryItems.Remove(s);
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    foreach (GameObject iObj in _possibleQuestItems) {
                        if (iObj.GetComponent<InventoryItem>()._inventoryItemID == qData._questItem2) {
                            foreach (string s in Game.current.inventoryItems) {
                                if (s.Equals(iObj.gameObject.name)) {
                                    for (int i = 0; i < qData._questItem2Req; i++) {
                                        Game.current.inventoryItems.Remove(s);
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    foreach (GameObject iObj in _possibleQuestItems) {
                        if (iObj.GetComponent<InventoryItem>()._inventoryItemID == qData._questItem3) {
                            foreach (string s in Game.current.inventoryItems) {
                                if (s.Equals(iObj.gameObject.name)) {
                                    for (int i = 0; i < qData._questItem3Req; i++) {
                                        Game.current.inventoryItems.Remove(s);
                                    }
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    break;
                }
            }
            // Restacks the inventory after removal, then destroys the row; the next OnEnable tops
            // the panel back up to three rows.
            playerInventory.stackInventoryItems();
            Destroy(questListItem);
        } else {
            // Shows the localized not-enough-resources message and changes nothing.
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("not.enough.resources"));
        }
    }
}
