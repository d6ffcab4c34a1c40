/*
 * Connects a Unity scene to Firebase Authentication and the Realtime Database: it registers or
 * signs in players, keeps the current account in _user, and reads and writes per-user nodes under
 * users, user-gold, user-scenedata and user-shopitems. Auth state changes drive the first loads,
 * fetching gold and a batch of players once a verified account appears. Choosing a player stores
 * their id in the static _userIdToVisit and loads MultiplayerScene, where the same class reads
 * that id to spawn the visited base and list their shop. Database replies arrive through
 * ContinueWithOnMainThread, so UI and GameObjects are changed on Unity's main thread. Most writes
 * need Start to have run, because Start sets dbReference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Firebase.Auth;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using TMPro;

public class FirebaseAuth : MonoBehaviour
{
    /// <summary>
    /// Set in InitializeFirebase and released in OnDestroy after its StateChanged handler is
    /// removed.
    /// </summary>
    Firebase.Auth.FirebaseAuth auth;
    public InputField _email, _password, _valueForSale;
    /// <summary>
    /// Current Firebase user, or null when nobody is signed in. AuthStateChanged, createUser and
    /// signInUser replace it, and nearly every method checks it before touching per-user database
    /// paths.
    /// </summary>
    Firebase.Auth.FirebaseUser _user;
    /// <summary>
    /// Database root, assigned in Start. It is static, so all instances share it and each later
    /// Start overwrites it.
    /// </summary>
    static DatabaseReference dbReference;
    public GameObject _loginUI, _usersUI,_sellItemUI,_userButton, _confirmButton, _registerButton, _loginButton, _backToLogin, _getGoldUI;

    #region listitem - userShop
    //items
    public GameObject listItemObject, itemList;
    public Text _getGold, _maxItemCount;
    /// <summary>
    /// Id of the player whose base and shop are being viewed. It is static so it survives the load
    /// of MultiplayerScene started from a user button. getAndSpawnRemoteObj, getUserStoreData,
    /// buyItem and writeGold all read it there.
    /// </summary>
    static public string _userIdToVisit = "";

    bool sceneAlreadySaved = false;
    #endregion

    #region userList
    /// <summary>
    /// Players cached by getAllUsers. The list is static, so it outlives scene loads, and
    /// getAllUsers skips its query while the list holds any entry.
    /// </summary>
    public static List<User> ss = new List<User>();
    public GameObject userList;
    #endregion

    #region sell item
    public GameObject _toSaleSlot;
    public PlayerInventory _playerInventory;
    #endregion

    public GameObject _loadingUI;

    #region deal with data and login

    /// <summary>
    /// Application.internetReachability only reports whether a network type is available, so true
    /// does not prove the database can be reached.
    /// </summary>
    bool isConnectedToNet()
    {
        NetworkReachability internetReachability = Application.internetReachability;

        if (internetReachability == NetworkReachability.NotReachable) {
            return false;
        } else {
            return true;
        }
    }

    private void Start()
    {
        #region easyEditor.. appspot.       
        // Editor-only connection settings for the default app. They are applied before
        // InitializeFirebase and before the root reference is taken.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://example-project.firebaseio.example/");
        FirebaseEditorExtensions.SetEditorP12FileName(Firebase.FirebaseApp.DefaultInstance, "YOUR_P12_FILE.p12");
        FirebaseEditorExtensions.SetEditorServiceAccountEmail(Firebase.FirebaseApp.DefaultInstance, "service-account@example-project.example");
        FirebaseEditorExtensions.SetEditorP12Password(Firebase.FirebaseApp.DefaultInstance, "YOUR_P12_PASSWORD");
        #endregion
        // Auth is set up first so a persisted user is handled at once. A saveSceneData started
        // from that first callback waits five seconds before reading dbReference, and by then the
        // next line has set it.
        InitializeFirebase();
        dbReference = Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference;
        // Shows the number of listing rows against the limit of three, for example 0 / 3 in a
        // fresh scene.
        _maxItemCount.text = itemList.transform.childCount + " / 3";
    }

    /// <summary>
    /// Runs the same checks as isLoggedIn but gives no notification and changes no UI. It returns
    /// true only when a network is reported, a user is set and that user's email is verified.
    /// </summary>
    public bool isLoggedInNoUI()
    {
        if (isConnectedToNet())
        {
            if (_user == null)
            {
                return false;
            }
            else if (_user.IsEmailVerified == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Gate for online features, and each false case gives feedback. A missing user toggles the
    /// login panel, while an unverified email or no network shows a localized notice.
    /// </summary>
    public bool isLoggedIn()
    {
        if (isConnectedToNet())
        {
            if (_user == null)
            {
                // This is a toggle, so if the login panel is already open, this call closes it.
                setLoginUIActive();
                return false;
            }
            else if (_user.IsEmailVerified == true)
            {
                return true;
            }
            else
            {
                NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("email.not.verified"));
                return false;
            }
        }
        else
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("internet.connection.required"));
            return false;
        }
    }

    void InitializeFirebase()
    {
        auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        auth.StateChanged += AuthStateChanged;
        // The handler is called once by hand so that a user the SDK has already restored is
        // handled at startup, not only on a later state change.
        AuthStateChanged(this, null);
    }

    void OnDisable()
    {
        // Removes the shop list rows when the component is disabled, so rows are not carried over
        // to the next time the list is built.
        stackAndClean();
    }

    #region sell UI
    public void setSellUIEnabled(bool enabled)
    {
        _sellItemUI.SetActive(enabled);
    }
    #endregion

    public void setUserGoldText()
    {
        // Passing true makes getUserGoldText read the signed-in user's node and display it; the 0
        // is ignored on that path.
        getUserGoldText(true, 0);
    }

    /// <summary>
    /// Displays the gold waiting to be collected, takes the server's spaceMoney as the local value
    /// and saves the game.
    /// </summary>
    public void setUserGold(UserGold gold)
    {
        _getGold.text = "" + gold.goldToPickup;
        Game.current.spaceMoney = gold.spaceMoney;
        SaveLoad.Save();
    }

    #region UI interactions
    /// <summary>
    /// Switches the login panel into register mode, where the confirm and back buttons replace the
    /// login and register buttons.
    /// </summary>
    public void registereButtonOnClick()
    {
        _loginButton.SetActive(false);
        _confirmButton.SetActive(true);
        _registerButton.SetActive(false);
        _backToLogin.SetActive(true);
    }

    /// <summary>
    /// Undoes registereButtonOnClick and restores login mode.
    /// </summary>
    public void goBackToLogin()
    {
        _loginButton.SetActive(true);
        _confirmButton.SetActive(false);
        _registerButton.SetActive(true);
        _backToLogin.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Reads a user-gold node and either shows it or credits it. With setText true it reads the
    /// signed-in user's node and applies it through setUserGold. With false it reads the node of
    /// _userIdToVisit, adds shopGold to goldToPickup and writes the sum back with writeGold. For
    /// example, a seller with goldToPickup 50 who sells an item for 30 gets 80 written, with
    /// spaceMoney unchanged. Nothing happens when _user is null or the read faults.
    /// </summary>
    private void getUserGoldText(bool setText, int shopGold)
    {
        if (_user != null)
        {
            Firebase.Database.FirebaseDatabase.DefaultInstance
                .GetReference("user-gold/" + (setText ? _user.UserId : _userIdToVisit))
                .GetValueAsync().ContinueWithOnMainThread(task =>
                {
                    if (task.IsFaulted)
                    {

                    }
                    else if (task.IsCompleted)
                    {

                        DataSnapshot snapshot = task.Result;
                        //read all childrens
                        UserGold gold = new UserGold();
                        foreach (var childSnapshot in snapshot.Children)
                        {
                            // Keys are compared to goldtopickup without regard to case, and any
                            // other child is stored as spaceMoney. Each child value must be an
                            // integer string.
                            if (childSnapshot.Key.ToLower().Equals("goldtopickup"))
                            {
                                gold.goldToPickup = int.Parse(childSnapshot.Value.ToString());
                            }
                            else
                            {
                                gold.spaceMoney = int.Parse(childSnapshot.Value.ToString());
                            }
                        }

                        if (setText)
                        {
                            if (gold != null)
                            {
                                setUserGold(gold);
                            }

                        }
                        else
                        {
                            int goldCount = gold.goldToPickup + shopGold;
                            writeGold(goldCount, gold.spaceMoney);
                        }
                    }
                });
        }

    }

    /// <summary>
    /// Fetches up to eight players, and only when ss is empty and isLoggedIn passes. Keys are
    /// ordered as strings. The query starts at a random number from 1 to 99 written as text, and
    /// LimitToLast(8) keeps the last eight keys from there. Each child must hold username and uiid;
    /// the results are added to ss and turned into buttons.
    /// </summary>
    public void getAllUsers()
    {
        if (ss.Count <= 0)
        {
            if (isLoggedIn())
            {
                Firebase.Database.FirebaseDatabase.DefaultInstance
                    .GetReference("users/")
                    .OrderByKey().StartAt(UnityEngine.Random.Range(1, 100).ToString()).LimitToLast(8)
                    .GetValueAsync().ContinueWithOnMainThread(task =>
                    {
                        if (task.IsFaulted)
                        {

                        }
                        else if (task.IsCompleted)
                        {
                            DataSnapshot snapshot = task.Result;
                            //read all childrens
                            foreach (var childSnapshot in snapshot.Children)
                            {
                                IDictionary dictUser = (IDictionary)childSnapshot.Value;
                                User user = new User(dictUser["username"].ToString(), dictUser["uiid"].ToString());
                                ss.Add(user);
                            }
                            createNewGo(ss);
                        }
                    });
            }
        }
    }

    #region stackUserList
    /// <summary>
    /// Destroys every row under userList but keeps the cached ss. setUsersUIActive can then rebuild
    /// the rows without a new query.
    /// </summary>
    public void stackAndCleanUserList()
    {
        if (userList != null)
        {
            foreach (Transform child in userList.transform)
                GameObject.Destroy(child.gameObject);
        }
    }
    #endregion

    #region createButton for each user
    /// <summary>
    /// Adds one button per user under userList. A click plays the click sound, stores that user's
    /// uiid as the visited id and loads MultiplayerScene. Rows are appended to whatever userList
    /// already holds.
    /// </summary>
    public void createNewGo(List<User> users)
    {
        foreach (User user in users)
        {
            GameObject item = Instantiate(_userButton, transform.position, Quaternion.identity);
            item.transform.SetParent(userList.transform, false);
            item.GetComponent<ButtonUI>().buttonName = user.username;
            // The lambda captures the loop's user, and C# gives foreach a fresh variable on each
            // iteration, so each button keeps its own id.
            item.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                FindObjectOfType<UIHelper>().buttonClickSound();
                // Set before the load so the next scene can read it from the static field.
                _userIdToVisit = user.uiid;
                SceneManager.LoadScene("MultiplayerScene");
            });

        }
    }
    #endregion

    #region spawn remote scenedata
    /// <summary>
    /// Rebuilds the visited player's base. It reads user-scenedata/_userIdToVisit, turns each child
    /// into a SceneData and spawns it from GameplayResources.buildableObjects. The loading panel is
    /// shown during the read and hidden on fault or completion.
    /// </summary>
    public void getAndSpawnRemoteObj()
    {
        _loadingUI.SetActive(true);
        Firebase.Database.FirebaseDatabase.DefaultInstance
            .GetReference("user-scenedata/" + _userIdToVisit)
            .GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted)
                {
                    _loadingUI.SetActive(false);
                }
                else if (task.IsCompleted)
                {
                    DataSnapshot snapshot = task.Result;

                    var result = new List<SceneData>();
                    //read all childrens
                    foreach (var childSnapshot in snapshot.Children)
                    {
                        IDictionary values = (IDictionary)childSnapshot.Value;
                        // Each child needs itemID, x, y, z, rotx, roty and rotz, the keys written
                        // by SceneData.ToDictionary. Each value is parsed from its string form.
                        SceneData sceneData = new SceneData(values["itemID"].ToString(),
                        float.Parse(values["x"].ToString()),
                        float.Parse(values["y"].ToString()),
                        float.Parse(values["z"].ToString()),
                        float.Parse(values["rotx"].ToString()),
                        float.Parse(values["roty"].ToString()),
                        float.Parse(values["rotz"].ToString()));
                        result.Add(sceneData);
                    }
                    foreach (SceneData sceneData in result)
                    {
                        spawnBuiltObjects(sceneData.itemID, new Vector3(sceneData.x, sceneData.y, sceneData.z), new Vector3(sceneData.rotx, sceneData.roty, sceneData.rotz), GameplayResources.buildableObjects);
                    }
                    _loadingUI.SetActive(false);
                }
            });
    }
    #endregion

    #region stackItemList
    /// <summary>
    /// Destroys every listing row under itemList. Unity applies Destroy at the end of the frame, so
    /// childCount does not drop at once.
    /// </summary>
    public void stackAndClean()
    {
        if (itemList != null)
        {
            foreach (Transform child in itemList.transform)
                GameObject.Destroy(child.gameObject);
        }
    }
    #endregion

    #region spawn built objects

    /// <summary>
    /// Spawns the first prefab whose dictionary key contains objRawName, ignoring case; for
    /// example, wall would match a key StoneWall. Enumeration order decides which prefab wins when
    /// several keys match, and nothing spawns when none match. The copy goes under the Enviroment
    /// object and is flagged as built. Any ProducableBuilding, OnBuildingInteract or ShopObject on
    /// it is made non-interactable, so the visited base cannot be operated.
    /// </summary>
    void spawnBuiltObjects(string objRawName, Vector3 spawnLocation, Vector3 spawnRotation, Dictionary<string, GameObject> from)
    {
        GameObject environmentFolder = GameObject.Find("Enviroment");
        foreach (KeyValuePair<string, GameObject> entry in from)
        {
            if (entry.Key.ToLower().Contains(objRawName.ToLower()))
            {
                GameObject spawnedObject = Instantiate(entry.Value, spawnLocation, Quaternion.Euler(spawnRotation));
                spawnedObject.transform.parent = environmentFolder.transform;
                spawnedObject.GetComponent<SaveObjectHelper>().wasBuilt = true;
                if (spawnedObject.GetComponent<ProducableBuilding>() != null)
                {
                    spawnedObject.GetComponent<ProducableBuilding>()._interactable = false;
                }
                if (spawnedObject.GetComponent<OnBuildingInteract>() != null)
                {
                    spawnedObject.GetComponent<OnBuildingInteract>()._interactable = false;
                }
                if (spawnedObject.GetComponent<ShopObject>() != null)
                {
                    spawnedObject.GetComponent<ShopObject>()._interactable = false;
                }
                break;
            }
        }
        // The panel is hidden after each spawned entry as well, so it closes even before
        // getAndSpawnRemoteObj finishes its loop.
        _loadingUI.SetActive(false);
    }
    #endregion

    #region saveSceneData
    /// <summary>
    /// Coroutine that mirrors the Home base to user-scenedata/&lt;uid&gt;. It clears the node, then
    /// writes one entry for each child of Enviroment that has a Building component. It runs only in
    /// the Home scene with a signed-in user, and any exception is logged, not rethrown.
    /// </summary>
    IEnumerator saveData()
    {
        // The scene, the user and dbReference are all read after this wait, not when the coroutine
        // starts.
        yield return new WaitForSeconds(5);
        Scene scene = SceneManager.GetActiveScene();
        if (!scene.name.Equals("MultiplayerScene") && scene.name.Equals("Home") && _user != null)
        {
            try
            {
                if (dbReference != null)
                {
                    var refPath = dbReference.Child("user-scenedata").Child(_user.UserId);
                    // Removes the whole previous layout, so buildings removed since the last save
                    // do not reappear.
                    refPath.SetValueAsync(null);
                    int count = 0;
                    GameObject environmentFolder = GameObject.Find("Enviroment");
                    if (environmentFolder != null)
                    {
                        foreach (var obj in environmentFolder.transform)
                        {
                            GameObject child = (obj as Transform).gameObject;
                            if (child != null && child.GetComponent<Building>() != null)
                            {
                                count++;
                                Vector3 rot = child.transform.rotation.eulerAngles;
                                // A name such as House(Clone) becomes House, the raw name that
                                // spawnBuiltObjects later matches against prefab keys.
                                string[] words = child.name.Split(char.Parse("("));
                                string rawName = words[0];
                                // Position is rounded to two decimals, so 3.14159 becomes 3.14.
                                // Rotation is stored as unrounded Euler angles.
                                SceneData sceneData = new SceneData(rawName, (float)Math.Round(child.transform.position.x, 2), (float)Math.Round(child.transform.position.y, 2), (float)Math.Round(child.transform.position.z, 2), rot.x, rot.y, rot.z);
                                Dictionary<string, System.Object> entryValues = sceneData.ToDictionary();
                                Dictionary<string, System.Object> childUpdates = new Dictionary<string, System.Object>();
                                // The key is the raw name plus a running count, so a third
                                // building named Tree is stored as Tree3.
                                childUpdates["/user-scenedata/" + _user.UserId + "/" + rawName + count] = entryValues;
                                dbReference.UpdateChildrenAsync(childUpdates);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
    }

    /// <summary>
    /// Entry point for the delayed save, started from createUser, from AuthStateChanged and from
    /// UI.
    /// </summary>
    public void saveSceneData()
    {
        StartCoroutine(saveData());
    }

    #endregion

    #region UI
    /// <summary>
    /// Toggles the login panel rather than forcing it open.
    /// </summary>
    public void setLoginUIActive()
    {
        if (_loginUI.activeInHierarchy)
        {
            _loginUI.SetActive(false);
        }
        else
        {
            _loginUI.SetActive(true);
        }
    }

    /// <summary>
    /// Opens or closes the player list, and without a verified user it toggles the login panel
    /// instead. With an empty cache it queries players through getAllUsers when opening and clears
    /// the rows when closing. With a filled cache it only toggles, rebuilding rows from ss when the
    /// list has none.
    /// </summary>
    public void setUsersUIActive()
    {
        if (_user != null && _user.IsEmailVerified)
        {
            if (ss.Count == 0)
            {
                if (isLoggedIn())
                {
                    if (_usersUI.activeInHierarchy)
                    {
                        _usersUI.SetActive(false);
                        stackAndCleanUserList();
                    }
                    else
                    {
                        getAllUsers();
                        _usersUI.SetActive(true);
                    }
                }
            }
            else
            {
                if (_usersUI.activeInHierarchy)
                {
                    _usersUI.SetActive(false);
                }
                else
                {
                    _usersUI.SetActive(true);
                    // The players fetched before a scene change get their rows again.
                    if (userList.transform.childCount == 0)
                    {
                        createNewGo(ss);
                    }
                }
            }
        }
        else
        {
            setLoginUIActive();
        }
    }
    #endregion

    #region user sells items
    /// <summary>
    /// Lists a shop. In MultiplayerScene it reads the visited player's shop, and in any other scene
    /// the signed-in user's own. Each child key is passed along with itemID and with times and
    /// itemSell, which must be integer strings.
    /// </summary>
    public void getUserStoreData()
    {
        if (_user != null && _user.IsEmailVerified)
        {
            Scene scene = SceneManager.GetActiveScene();
            string userIDStore = _user.UserId;
            if (scene.name.Equals("MultiplayerScene"))
            {
                userIDStore = _userIdToVisit;
            }
            Firebase.Database.FirebaseDatabase.DefaultInstance
                .GetReference("user-shopitems/" + userIDStore)
                .GetValueAsync().ContinueWithOnMainThread(task =>
                {
                    if (task.IsFaulted)
                    {

                    }
                    else if (task.IsCompleted)
                    {

                        DataSnapshot snapshot = task.Result;
                        var result = new List<ShopItem>();
                        //read all childrens
                        foreach (var childSnapshot in snapshot.Children)
                        {
                            IDictionary dictUser = (IDictionary)childSnapshot.Value;
                            ShopItem item = new ShopItem(childSnapshot.Key,
                                dictUser["itemID"].ToString(),
                                int.Parse(dictUser["times"].ToString()), int.Parse(dictUser["itemSell"].ToString()));
                            result.Add(item);
                        }
                        // Calls the ShopItem overload, which appends rows to itemList.
                        createNewGo(result);
                    }
                });
        }
    }

    /// <summary>
    /// Lists the item in the sale slot in the user's shop. It requires a verified user, fewer than
    /// three rows in itemList, a price that is not empty and an item in the slot. The price must
    /// lie between 0 and 1000 inclusive, so 1000 is accepted and 1001 rejected.
    /// </summary>
    public void writeUserStoreItem()
    {
        if (_user != null && itemList.transform.childCount < 3 && _user.IsEmailVerified)
        {
            if (!string.IsNullOrEmpty(_valueForSale.text) && _toSaleSlot.transform.childCount > 0)
            {
                if (int.Parse(_valueForSale.text) > 1000 || int.Parse(_valueForSale.text) < 0)
                {
                    NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("value.must.lower.then"));
                }
                else
                {
                    // Push creates a unique, time-ordered key locally. Only the key is used here,
                    // and the entry is written under the user's own node below.
                    string key = dbReference.Child("user-shopitems").Push().Key;
                    InventoryItem item = _toSaleSlot.transform.GetChild(0).GetComponent<InventoryItem>();
                    ShopItem sItem = new ShopItem(key, item._inventoryItemID, item._itemStack, int.Parse(_valueForSale.text));
                    Dictionary<string, System.Object> entryValues = sItem.ToDictionary();
                    Dictionary<string, System.Object> childUpdates = new Dictionary<string, System.Object>();
                    childUpdates["/user-shopitems/" + _user.UserId + "/" + key] = entryValues;
                    dbReference.UpdateChildrenAsync(childUpdates);
                    // Once listed, the item leaves the slot; its stack and price travel in the
                    // ShopItem.
                    Destroy(_toSaleSlot.transform.GetChild(0).gameObject);
                    // Clears the rows and reads the shop again, so the new listing appears next to
                    // the others from the database.
                    stackAndClean();
                    getUserStoreData();
                }
            }
        }
        else
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("max.items.in.shop.label"));
        }
    }
    #endregion

    #region authentication - register & login
    /// <summary>
    /// Returns 32 lowercase hex digits with no hyphens, which is the N Guid format.
    /// </summary>
    public string generateID()
    {
        return Guid.NewGuid().ToString("N");
    }
    /// <summary>
    /// Registers with email and password. A password shorter than four characters is rejected
    /// before any call, and an empty email or password shows a notice. On success it sends a
    /// verification email and stores the profile under users/&lt;uid&gt; with the character name.
    /// It then saves locally, creates a user-gold entry with 0 pickup gold and schedules a scene
    /// save.
    /// </summary>
    public void createUser()
    {
        if (_password.text.Length < 4)
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("password.to.short"));
            return;
        }
        if (!string.IsNullOrEmpty(_email.text) && !string.IsNullOrEmpty(_password.text))
        {
            // The panel is hidden before the result arrives, so on failure it stays closed and
            // only a notification reports the error.
            _loginUI.SetActive(false);
            auth.CreateUserWithEmailAndPasswordAsync(_email.text, _password.text).ContinueWithOnMainThread(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("CreateUserWithEmailAndPasswordAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.LogError("CreateUserWithEmailAndPasswordAsync encountered an error: " + task.Exception);
                    NotificationController.Instance.showNotification("" + task.Exception);
                    return;
                }

                // Firebase user has been created.
                _user = task.Result;
                sendVerificationEmail();
                // The uid is both the node key and the stored uiid that user buttons pass to
                // _userIdToVisit.
                writeNewUser(_user.UserId, Game.current.character.characterName, _user.UserId);
                SaveLoad.Save();
                writeCreateGold(0);
                saveSceneData();
            });
        }
        else
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("email.pass.not.entered.label"));
        }

    }

    void writeNewUser(string userId, string name, string uiid)
    {
        User user = new User(name, uiid);
        string json = JsonUtility.ToJson(user);

        // Replaces the whole users/<userId> node with this JSON. getAllUsers later reads the
        // username and uiid keys from these nodes.
        dbReference.Child("users").Child(userId).SetRawJsonValueAsync(json);
    }

    /// <summary>
    /// Sends a verification mail to _user, and failures are only logged. The checks in this class
    /// block online features while IsEmailVerified is false.
    /// </summary>
    void sendVerificationEmail()
    {
        if (_user != null)
        {
            _user.SendEmailVerificationAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("SendEmailVerificationAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.LogError("SendEmailVerificationAsync encountered an error: " + task.Exception);
                    return;
                }

                NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("email.verification.sent"));
                Debug.Log("Email sent successfully.");
            });
        }
    }

    /// <summary>
    /// Signs in with the entered credentials, and empty fields do nothing. Success only sets _user;
    /// loading gold and players is left to AuthStateChanged.
    /// </summary>
    public void signInUser()
    {
        if (!string.IsNullOrEmpty(_email.text) && !string.IsNullOrEmpty(_password.text))
        {
            _loginUI.SetActive(false);
            auth.SignInWithEmailAndPasswordAsync(_email.text, _password.text).ContinueWithOnMainThread(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("SignInWithEmailAndPasswordAsync was canceled.");
                    NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("login.failed.label"));
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.LogError("SignInWithEmailAndPasswordAsync encountered an error: " + task.Exception);
                    NotificationController.Instance.showNotification("Error: " + task.Exception);
                    return;
                }

                _user = task.Result;
            });
        }
    }
    #endregion

    /// <summary>
    /// Handles sign-in and sign-out. signedIn is true only when the SDK reports a user different
    /// from _user. Otherwise a non-null old _user means a sign-out, which is logged. _user always
    /// takes the SDK's current user. On sign-in the login panel closes. A verified user then gets
    /// gold and the player list loaded, plus a scene save in Home, while an unverified user sees a
    /// notice.
    /// </summary>
    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        if (auth.CurrentUser != _user)
        {
            bool signedIn = _user != auth.CurrentUser && auth.CurrentUser != null;
            if (!signedIn && _user != null)
            {
                Debug.Log("Signed out " + _user.UserId);
            }
            _user = auth.CurrentUser;
            if (signedIn)
            {
                _loginUI.SetActive(false);
                if (_user.IsEmailVerified)
                {
                    setUserGoldText();
                    getAllUsers();
                    if (SceneManager.GetActiveScene().name.Equals("Home"))
                    {
                        saveSceneData();
                    }
                }
                else
                {
                    NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("email.not.verified"));
                }
            }
        }
    }

    #region createNewGo for sale
    /// <summary>
    /// Builds one shop row per ShopItem whose itemID matches an InventoryItem prefab in
    /// GameplayResources.allInventoryGameObjects. The first match wins, and an item with no match
    /// gets no row. Each row shows the prefab's translated name and icon, the stack count and the
    /// price.
    /// </summary>
    void createNewGo(List<ShopItem> invItema)
    {
        foreach (ShopItem itema in invItema)
        {
            foreach (var pair in GameplayResources.allInventoryGameObjects)
            {
                InventoryItem invgo = pair.Value.GetComponent<InventoryItem>();
                if (invgo != null && invgo._inventoryItemID.Equals(itema.itemID))
                {
                    GameObject item = Instantiate(listItemObject, transform.position, Quaternion.identity);
                    item.transform.SetParent(itemList.transform, false);
                    item.GetComponent<ButtonUI>().buttonName = invgo.GetComponent<TranslationItem>().translationValue;
                    item.GetComponent<ButtonUI>()._objectIcon = invgo._inventroyUI;
                    item.GetComponent<ButtonUI>()._stack.text = "" + itema.times;
                    item.GetComponent<ButtonUI>()._gold.text = "" + itema.itemSell;
                    // When playerGold covers the price, the item goes to the inventory, the seller
                    // is credited and the listing is deleted. The gold is then deducted and the
                    // row removed. For example, 120 gold and a price of 100 leaves 20, while a
                    // price of 130 only shows a notice.
                    item.GetComponent<ButtonUI>()._sellBtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                    {
                        FindObjectOfType<UIHelper>().buttonClickSound();
                        if (Game.current.playerGold >= itema.itemSell)
                        {
                            buyItem(itema);
                            Game.current.playerGold -= itema.itemSell;
                            // AutoSave skips the visited scene, so the purchase is saved here.
                            SaveLoad.Save();
                            Destroy(item);
                        }
                        else
                        {
                            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("not.enought.gold"));
                        }
                    });

                    if (!SceneManager.GetActiveScene().name.Equals("MultiplayerScene"))
                    {
                        //user can't buy anything from his own store
                        item.GetComponent<ButtonUI>()._sellBtn.interactable = false;
                        item.GetComponent<ButtonUI>()._sellBtn.GetComponentInChildren<Text>().gameObject.SetActive(false);
                    }
                    // The row gets its own InventoryItem carrying the matched prefab's id, gold
                    // worth and usable flag.
                    item.AddComponent<InventoryItem>();
                    InventoryItem temItm = item.GetComponent<InventoryItem>();
                    temItm = invgo;
                    if (temItm != null)
                    {
                        item.GetComponent<InventoryItem>()._inventoryItemID = temItm._inventoryItemID;
                        item.GetComponent<InventoryItem>()._goldWorth = temItm._goldWorth;
                        item.GetComponent<InventoryItem>()._usableItem = temItm._usableItem;
                    }
                    break;
                }
            }
        }
        // Three rows is the shop limit, so the sell panel closes once the limit is reached, and
        // the counter then reads 3 / 3.
        if (itemList.transform.childCount >= 3)
        {
            setSellUIEnabled(false);
        }

        _maxItemCount.text = itemList.transform.childCount + " / 3";
    }
    #endregion

    #region getUserGold
    /// <summary>
    /// Collects pending shop earnings. The number shown in _getGold is added to playerGold, and the
    /// server's pickup gold is reset to 0 with the current spaceMoney. The text is then cleared, so
    /// a second press adds nothing.
    /// </summary>
    public void getUserGold()
    {
        if (!string.IsNullOrEmpty(_getGold.text))
        {
            Game.current.playerGold += int.Parse(_getGold.text);
            //update gold after visiting the multiplayer scene
            writeCreateGold(0);
            _getGold.text = string.Empty;
        }
    }
    #endregion

    #region sold item from saleTable - write
    /// <summary>
    /// Completes a purchase from the visited shop. It adds the item to the inventory, then credits
    /// the seller's gold, then removes user-shopitems/&lt;_userIdToVisit&gt;/&lt;uID&gt;.
    /// </summary>
    void buyItem(ShopItem itema)
    {
        _playerInventory.addObjectToInventory(itema);
        writeUserGold(itema);
        dbReference.Child("user-shopitems")
        .Child(_userIdToVisit)
        .Child(itema.uID).SetValueAsync(null);
    }

    void writeUserGold(ShopItem itema)
    {
        // Calls getUserGoldText in credit mode with the sale price, which reads the seller's node
        // and writes it back.
        getUserGoldText(false, itema.itemSell);
    }

    //gold related stuff
    void writeCreateGold(int gold)
    {
        UserGold userGold = new UserGold(gold, Game.current.spaceMoney);
        string json = JsonUtility.ToJson(userGold);
        dbReference.Child("user-gold").Child(_user.UserId).SetRawJsonValueAsync(json);
    }

    /// <summary>
    /// Same shape as writeCreateGold, but the write targets the visited player's node; it is used
    /// when crediting a sale.
    /// </summary>
    void writeGold(int gold, int spaceMoney)
    {
        UserGold userGold = new UserGold(gold, spaceMoney);
        string json = JsonUtility.ToJson(userGold);
        dbReference.Child("user-gold").Child(_userIdToVisit).SetRawJsonValueAsync(json);
    }

    /// <summary>
    /// Updates only the spaceMoney child and leaves goldToPickup untouched. IAPController calls it
    /// after a purchase.
    /// </summary>
    public void writeMoney(int money)
    {
        dbReference.Child("user-gold").Child(_user.UserId).Child("spaceMoney").SetValueAsync(money);
    }

    #endregion

    #region password reset

    /// <summary>
    /// Sends a reset mail to the signed-in user's address. With no user nothing happens, and
    /// failures are only logged.
    /// </summary>
    public void resetPassword()
    {
        if (_user != null)
        {
            string email = _user.Email;
            auth.SendPasswordResetEmailAsync(email).ContinueWithOnMainThread(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("SendPasswordResetEmailAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.LogError("SendPasswordResetEmailAsync encountered an error: " + task.Exception);
                    return;
                }

                NotificationController.Instance.showNotification("Password reset email sent successfully.");
                Debug.Log("Password reset email sent successfully.");
            });
        }
    }
    #endregion
    /// <summary>
    /// Unsubscribes, so the SDK's shared auth instance no longer calls into this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        auth.StateChanged -= AuthStateChanged;
        auth = null;
    }
    #endregion

}
