/*
 * Covers the online journeys: accounts, visiting another player's home, the player shop and the
 * space bucks store. The server outlives the simulated phones. Phone signs out, switches the save
 * folder and reloads Home, while accounts and database data persist, so a player can sign in on a
 * second phone and find the same data. Account puts the login panel into register or sign-in mode
 * before typing. Db reads a database path synchronously for assertions. VisitMax relies on Seller
 * having registered Max, and GoHome brings the visitor back to her own saved home.
 */
using System.IO;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J28-J31 against the Firebase stand-ins: one server, the players on their own phones.
public class OnlineTests
{
    static FirebaseAuth Fb => Play.Find<FirebaseAuth>();
    static string Note => NotificationController.Instance._notificationText.text;
    static string En(string key) => MainMenuTests.En[key];
    static string Uid => Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser.UserId;
    /// <summary>
    /// Blocks on the task through Result, so the value is read before the assertion runs.
    /// </summary>
    static object Db(string path) => FirebaseDatabase.DefaultInstance.GetReference(path).GetValueAsync().Result.Value;

    // The login screen (opened from the players button): register (Confirm) or sign in (Login).
    static void Account(string email, string password, bool register)
    {
        // Opens the panel only when closed, and switches mode only when the confirm button's
        // visibility disagrees with register, so the helper works from either panel state.
        if (!Fb._loginUI.activeSelf) Play.Click("Players");
        if (register != Fb._confirmButton.activeSelf) Play.Click(register ? "Register" : "BackToLogin");
        Host.Type(Play.Go("Email").GetComponent<InputField>(), email);
        Host.Type(Play.Go("Password").GetComponent<InputField>(), password);
        Play.Click(register ? "Confirm" : "Login");
        Host.RunFrame();
    }

    // Another phone (a new save when no path), nobody signed in on it; the server keeps accounts and data.
    static string Phone(string name, string path = null)
    {
        Firebase.Auth.FirebaseAuth.DefaultInstance.SignOut();
        // Without a path, a fresh temporary folder stands for a new phone; with one, that phone's
        // earlier save is reused. Clearing savedGames drops the previous phone's games from
        // memory.
        Host.PersistentDataPath = path ?? Directory.CreateTempSubdirectory().FullName;
        SaveLoad.savedGames.Clear();
        if (path == null)
        {
            // A new phone starts with the language set and the given character name saved.
            Game.current = new Game { language = "en", isLanguageSet = true };
            Game.current.character.characterName = name;
            SaveLoad.Save();
        }
        Host.LoadScene("Home");
        Host.RunFrame();
        return Host.PersistentDataPath;
    }

    [Fact]
    public void J28_RegisterSignInOnAnotherPhoneAndResetPassword()
    {
        Play.World("Home");
        Play.Click("Players");
        Play.Click("Register");
        Assert.True(Fb._confirmButton.activeSelf && Fb._backToLogin.activeSelf && !Fb._loginButton.activeSelf && !Fb._registerButton.activeSelf);
        Play.Click("BackToLogin");
        Assert.True(Fb._loginButton.activeSelf && Fb._registerButton.activeSelf && !Fb._confirmButton.activeSelf);
        Account("max@mail", "abc", true);
        // Each refusal shows its own notification: a three-letter password is too short, and an
        // empty email is reported as not entered.
        Assert.Equal(En("password.to.short"), Note);
        Account("", "abcd", true);
        Assert.Equal(En("email.pass.not.entered.label"), Note);
        Account("max@mail", "secret", true);
        Assert.False(Fb._loginUI.activeSelf);
        Assert.Equal(En("email.verification.sent"), Note);
        // Registration must close the panel and store the character name under users/uid.
        Assert.Equal("Max", ((System.Collections.IDictionary)Db("users/" + Uid))["username"]);
        Game.current.spaceMoney = 150;
        Play.Click("Options_Button");
        Play.Click("Menu");    // saves: the space money goes up
        // The Menu button saves, which writes spaceMoney to the database, where it reads back as a
        // long (150L).
        Assert.Equal(150L, Db("user-gold/" + Uid + "/spaceMoney"));

        Phone("Max");
        Account("max@mail", "wrong", false);
        // A wrong password shows a message starting with "Error: " and must not load the account's
        // money. The right one restores 150 on the new phone, with 0 gold to pick up.
        Assert.StartsWith("Error: ", Note);
        Assert.NotEqual(150, Game.current.spaceMoney);
        Account("max@mail", "secret", false);
        Assert.Equal(150, Game.current.spaceMoney);
        Assert.Equal("0", Fb._getGold.text);
        Play.Click("Players");
        // The player list fetched from the server must include Max.
        Assert.Equal("Max", Fb.userList.GetComponentInChildren<ButtonUI>().buttonName);

        Play.Click("Options_Button");
        Play.Click("ResetPassword");
        Host.RunFrame();
        Assert.Equal("Password reset email sent successfully.", Note);
        Play.NoErrors();
    }

    // Max (25 Iron, a workshop at home, 150 space money) registers; his Home goes up 5 s later.
    static string Seller()
    {
        // 25 Iron, one Stone and one biomass are enough for the three listings J30 makes.
        Play.World("Home", Enumerable.Repeat("Iron", 25).Concat(new[] { "Stone", "biomass" }).ToArray());
        Prefabs.Place(Prefabs.Workshop, Play.Go("Enviroment").transform, new Vector3(40, 0, 40));
        Game.current.spaceMoney = 150;
        Account("max@mail", "secret", true);
        // The 5.5 s covers the 5 s before the home is uploaded; the folder is returned so Max's
        // phone can be used again.
        Host.RunSeconds(5.5f);
        return Host.PersistentDataPath;
    }

    // Zoe registers on her phone and picks Max in the player list.
    static void VisitMax()
    {
        Phone("Zoe");
        Account("zoe@mail", "secret", true);
        Play.Click("Players");
        Host.RunSeconds(0.1f);
        // Single fails unless exactly one entry is named Max. The visit must load MultiplayerScene
        // with Max's building present within 2 s.
        Assert.True(Host.Click(Fb.userList.GetComponentsInChildren<ButtonUI>().Single(b => b.buttonName == "Max").gameObject));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MultiplayerScene" && Play.Find<ProducableBuilding>() != null, 2));
    }

    // Options, Menu, yes, then the home planet on the world map.
    static void GoHome()
    {
        Play.Click("Options_Button");
        Play.Click("Menu");
        Play.Click("Yes");
        // Yes returns to MainMenu within 5 s, and Planet_Home reloads Home within 10 s.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5));
        Play.Click("Planet_Home");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 10));
        Host.RunFrame();
    }

    [Fact]
    public void J29_AVisitorSeesThePlayersHomeBuildingsNotInteractable()
    {
        Seller();
        VisitMax();
        ProducableBuilding workshop = Play.Find<ProducableBuilding>();
        Assert.Equal(new Vector3(40, 0, 40), workshop.transform.position);
        Assert.Equal("Enviroment", workshop.transform.parent.name);
        // A visited home keeps the building's position and parent, but the visitor cannot interact
        // with it and the loading panel is closed.
        Assert.False(workshop._interactable);
        Assert.False(Fb._loadingUI.activeSelf);

        // Back home, the players fetched before are listed again.
        GoHome();
        Play.Click("Players");
        Host.RunFrame();
        Assert.Contains("Max", Fb.userList.GetComponentsInChildren<ButtonUI>().Select(b => b.buttonName));
        Play.NoErrors();
    }

    static void Sell(string id, int stack, string price)
    {
        // Picks the first inventory item whose name starts with id and whose stack equals stack.
        // When none matches, as with "none", nothing is dragged and only the price is typed and
        // submitted, selling whatever is already in the sale slot.
        GameObject item = Play.InventoryItems().FirstOrDefault(i => i.name.StartsWith(id) && i.GetComponent<InventoryItem>()._itemStack == stack);
        if (item != null) Assert.True(Host.DragAndDrop(item, Fb._toSaleSlot));
        Host.Type(Fb._valueForSale, price);
        Assert.True(Host.Click(Fb._sellItemUI.GetComponentInChildren<Button>().gameObject));
        Host.RunFrame();
    }

    [Fact]
    public void J30_PlayerShopSellsToAVisitorAndTheSellerCollectsTheGold()
    {
        string maxPhone = Seller();
        Play.Click("MultiplayerShop");
        Host.RunFrame();
        Sell("none", 0, "40");    // nothing in the sale slot: nothing listed
        Assert.Equal(0, Fb.itemList.transform.childCount);
        // A price of 1001 is refused, and the five Iron stay in the sale slot. The next call lists
        // them at 40, leaving 20 of the 25 Iron in the inventory.
        Sell("Iron", 5, "1001");
        Assert.Equal(En("value.must.lower.then"), Note);
        Sell("none", 0, "40");    // the Iron still in the sale slot
        Assert.Equal(20, Play.Count("Iron"));
        // On the seller's own listing the buy button is disabled.
        Assert.False(Fb.itemList.GetComponentInChildren<ButtonUI>()._sellBtn.interactable);
        Sell("Stone", 1, "5");
        Sell("biomass", 1, "5");
        // Three listings reach the shop limit: the sale panel closes, and a further write is
        // refused with the max items notification.
        Assert.Equal("3 / 3", Fb._maxItemCount.text);
        Assert.False(Fb._sellItemUI.activeSelf);
        Host.Run(() => Fb.writeUserStoreItem());
        Assert.Equal(En("max.items.in.shop.label"), Note);

        VisitMax();
        // Keeps Zoe's totals. Buying the 5 Iron listed at 40 must cost 40 gold, add 5 Iron and
        // leave space money unchanged.
        int gold = Game.current.playerGold, money = Game.current.spaceMoney;
        Play.Click("MultiplayerShop");
        Host.RunFrame();
        Assert.False(Fb._sellItemUI.activeSelf || Fb._getGoldUI.activeSelf);
        Assert.True(Host.Click(Fb.itemList.GetComponentsInChildren<ButtonUI>().Single(b => b._stack.text == "5")._sellBtn.gameObject));
        Host.RunFrame();
        Assert.Equal(gold - 40, Game.current.playerGold);
        Assert.Equal(5, Play.Count("Iron"));
        Assert.Equal(money, Game.current.spaceMoney);
        Play.Click("Close");
        GoHome();    // the purchase was saved
        // The values are read after Home reloads, so they must come from the save.
        Assert.Equal((gold - 40, 5), (Game.current.playerGold, Play.Count("Iron")));

        // Back on Max's phone: 40 gold to pick up, his space money his own, the item gone from his shop.
        Phone("Max", maxPhone);
        Account("max@mail", "secret", false);
        Assert.Equal(150, Game.current.spaceMoney);
        gold = Game.current.playerGold;
        Play.Click("MultiplayerShop");
        Host.RunFrame();
        // The 40 gold paid by Zoe wait to be picked up, and two of Max's three listings remain.
        // GetGold adds the 40 to playerGold and sets the stored goldToPickup to 0.
        Assert.Equal("40", Fb._getGold.text);
        Assert.Equal(2, Fb.itemList.transform.childCount);
        Play.Click("GetGold");
        Assert.Equal(gold + 40, Game.current.playerGold);
        Assert.Equal(0L, Db("user-gold/" + Uid + "/goldToPickup"));
        Play.NoErrors();
    }

    [Fact]
    public void J31_SpaceBucksShopOnlySignedInAndOnlyAcceptedReceiptsCredit()
    {
        Play.World("Home");
        GameObject iapUi = Play.Find<GameController>()._iapUI;
        Play.Click("IAP_Button");
        // Signed out, the store refuses with the not logged in notification and stays closed.
        Assert.Equal(En("not.logged.in"), Note);
        Assert.False(iapUi.activeSelf);
        Account("max@mail", "secret", true);
        Play.Click("IAP_Button");
        Assert.True(iapUi.activeSelf);

        // The store answers every purchase unpaid; a receipt it refuses credits nothing.
        IAPController iap = iapUi.GetComponent<IAPController>();
        int money = Game.current.spaceMoney;
        Host.RunFrame();
        Play.Click("spacebucks.1");
        // Every purchase is answered unpaid, so the click shows the failure text with
        // PaymentDeclined. Fulfilling a product whose receipt is refused leaves the money
        // unchanged.
        Assert.Equal(En("purchase.failed") + " : PaymentDeclined", Note);
        Host.Run(() => iap.Fulfill(new Product("spacebucks.5", "spacebucks.5")));
        Assert.Equal(money, Game.current.spaceMoney);
        // Completed by the test: each store button credits its product through the controller.
        CrossPlatformValidator.AcceptReceiptsForTests(true);
        // Products map to credited bucks: 1 gives 200, 2 gives 700, 3 gives 1700, 4 gives 5200 and
        // 5 gives 13000. money += bucks keeps a running expected total, so from a start of m the
        // balance after the first two must be m + 900.
        foreach (var (id, bucks) in new[] { ("spacebucks.1", 200), ("spacebucks.2", 700), ("spacebucks.3", 1700), ("spacebucks.4", 5200), ("spacebucks.5", 13000) })
        {
            Host.Run(() => Play.Go(id).GetComponent<IAPButton>().onPurchaseComplete.Invoke(new Product(id, id)));
            Assert.Equal(money += bucks, Game.current.spaceMoney);
        }
        // gold.1 is not in the table and credits nothing; the final total must also reach the
        // database, read back as a long.
        Host.Run(() => iap.Fulfill(new Product("gold.1", "gold.1")));
        Assert.Equal(money, Game.current.spaceMoney);
        Assert.Equal((long)money, Db("user-gold/" + Uid + "/spaceMoney"));

        // Calling purchaseFailed directly shows the reason's name after the failure text.
        Host.Run(() => iap.purchaseFailed(new Product("spacebucks.1", ""), PurchaseFailureReason.UserCancelled));
        Assert.Equal(En("purchase.failed") + " : UserCancelled", Note);
        Play.NoErrors();
    }
}
