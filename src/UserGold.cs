/*
 * Holds two gold amounts and converts them to a string-keyed dictionary whose keys match the field
 * names.
 */
using System.Collections.Generic;

public class UserGold {
    public int goldToPickup;
    public int  spaceMoney;

    public UserGold(){
    }

    public UserGold(int goldToPickup, int spaceMoney){
        this.goldToPickup = goldToPickup;
        this.spaceMoney = spaceMoney;
    }

    /// <summary>
    /// A new dictionary is built on each call, so changing it does not affect this object.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        result["goldToPickup"] = goldToPickup;
        result["spaceMoney"] = spaceMoney;

        return result;
    }
}
