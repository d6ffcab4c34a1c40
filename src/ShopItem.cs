/*
 * Shop entry record whose ToDictionary maps itemID, times and itemSell to string keys; uID is left
 * out of the dictionary.
 */
using System.Collections.Generic;

public class ShopItem
{
    public string uID;
    public string itemID;
    public int times;
    public int itemSell;

    public ShopItem() {}
    public ShopItem(string uID, string itemID, int times,int itemSell)
    {
        this.uID = uID;
        this.itemID = itemID;
        this.times = times;
        this.itemSell = itemSell;
    }

    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        result["itemID"] = itemID;
        result["times"] = times;
        result["itemSell"] = itemSell;

        return result;
    }
}
