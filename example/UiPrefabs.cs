// The game's UI prefabs (slots, slot items, list buttons, recipe rows, quest rows), built in code
// from the game's own components as the scenes reference them.
using UnityEngine;
using UnityEngine.UI;

public static class UiPrefabs
{
    /// <summary>An inventory slot: a drop target whose first child is its item.</summary>
    public static GameObject Slot()
    {
        GameObject p = Build.Prefab("Slot");
        p.AddComponent<RectTransform>();
        p.AddComponent<Image>().color = Color.white;
        SlotHandler s = p.AddComponent<SlotHandler>();
        s._slotType = "ANY";
        s.standardParentColor = Color.white;
        return p;
    }

    /// <summary>The item object in a slot: name label first, then the stack count and the type icon.</summary>
    public static GameObject SlotItem()
    {
        GameObject p = Build.Prefab("SlotItem");
        p.AddComponent<RectTransform>();
        p.AddComponent<Image>();
        Build.Text("Name", p);
        Build.Text("stackNum", p);
        p.AddComponent<DragHandler>()._itemDescIcon = Build.Image("TypeIcon", p);
        return p;
    }

    /// <summary>The list button used by the crafting menu, the shops and the player list.</summary>
    public static GameObject ButtonUi(string name = "ButtonUI")
    {
        GameObject p = Build.Prefab(name);
        p.AddComponent<RectTransform>();
        p.AddComponent<Image>();
        p.AddComponent<Button>();
        ButtonUI b = p.AddComponent<ButtonUI>();
        b.buildableObjectName = "";
        b._itemName = Build.Text("Name", p);
        b._innerImage = Build.Image("Icon", p);
        b._gold = Build.Text("Gold", p, "0");
        b._stack = Build.Text("stackNum", p, "0");    // InventoryItem.updateItemStack writes the row count here
        b._goldIcon = Build.Image("GoldIcon", p);
        b._sellBtn = Build.Button("SellButton", p, null, "Sell");
        b._itemDescIcon1 = Build.Image("Desc1", p);
        b._itemDescIcon2 = Build.Image("Desc2", p);
        b._itemDescIcon3 = Build.Image("Desc3", p);
        b._disabledColor = Color.gray;
        return p;
    }

    /// <summary>A recipe row of the production screen; "one" is the single-ingredient kind.</summary>
    public static GameObject ProdItem(bool one)
    {
        GameObject p = Build.Prefab(one ? "ProdItemOne" : "ProdItem");
        p.AddComponent<RectTransform>();
        p.AddComponent<Image>();
        p.AddComponent<Button>();
        ProdItemUI u = p.AddComponent<ProdItemUI>();
        Build.Text("Name", p);
        u._innerImage = Build.Image("Icon", p);
        Image[] images = new Image[6];
        Text[] texts = new Text[6];
        for (int i = 0; i < 6; i++)
        {
            images[i] = Build.Image("Res" + (i + 1), p);
            texts[i] = Build.Text("ResText" + (i + 1), images[i].gameObject);
        }
        (u._resItem1, u._resItem2, u._resItem3, u._resItem4, u._resItem5, u._resItem6) = (images[0], images[1], images[2], images[3], images[4], images[5]);
        (u._resItem1Text, u._resItem2Text, u._resItem3Text, u._resItem4Text, u._resItem5Text, u._resItem6Text) = (texts[0], texts[1], texts[2], texts[3], texts[4], texts[5]);
        return p;
    }

    public static GameObject QuestRow()
    {
        GameObject p = Build.Prefab("QuestRow");
        p.AddComponent<RectTransform>();
        QuestUIListItem q = p.AddComponent<QuestUIListItem>();
        q._questItemTitle = Build.Text("Title", p);
        q._questItem1 = Build.Image("Item1", p);
        q._questItem2 = Build.Image("Item2", p);
        q._questItem3 = Build.Image("Item3", p);
        q._questItem1Text = Build.Text("Item1Text", p);
        q._questItem2Text = Build.Text("Item2Text", p);
        q._questItem3Text = Build.Text("Item3Text", p);
        q._goldText = Build.Text("Gold", p);
        q._completeQuest = Build.Button("Complete", p, null, "Complete");
        return p;
    }
}
