/*
 * Serializable saved form of one quest: three item IDs, their required amounts, the reward gold
 * and its index.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestItemData {
    public string _questItem1;
    public string _questItem2;
    public string _questItem3;

    public int _questIndex;
    public int _questItem1Req;
    public int _questItem2Req;
    public int _questItem3Req;
    public int _gold;
}
