/*
 * Drives the title scene by gliding the main camera between anchor transforms and by starting
 * scene loads. Awake loads the saved games, picks Game.current and runs loadIntro only if a
 * language is already set; otherwise the language selector is left showing. Public methods wired
 * to the UI raise one movement flag, and Update eases the camera toward each flagged anchor every
 * frame. loadL and loadLevel save, raise the loading flag and start StartLoad, which waits, loads
 * the scene and feeds its progress to the slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;
using UnityEngine.UI;

public class WorldMapController : MonoBehaviour
{
    public Transform mainMenuCamPos;
    public Transform worldMapCamPos;
    public Transform settingsCamPos;
    public Transform worldMapCamPosPlanetTwo;
    public Transform worldMapCharSelect;
    public Transform loadingCam;

    /// <summary>
    /// Movement flags read by Update. Navigation methods clear the other flags, but none of them
    /// ever sets loading back to false.
    /// </summary>
    bool moveToWorldMap;
    bool moveToMainMenu;
    bool moveToSettings;
    bool moveToPlanetTwo;
    bool charSelectPlanetTwo;
    bool loading;

    public float speed;

    public Slider slider;
    /// <summary>
    /// Set when StartLoad begins the scene load. While it is non-null, Update shows its progress in
    /// the slider.
    /// </summary>
    AsyncOperation loadingOp;

    public GameObject _text1;
    public GameObject _text2;
    public GameObject _text3;
    public GameObject _continueButton;

    /// <summary>
    /// Static, so it outlives this scene. loadLevel sets it before loading, while loadL leaves it
    /// unchanged.
    /// </summary>
    public static bool _checkSpawnPoint = false;

    public ExtendedButton[] exButtons;

    public InputField _name;

    public GameObject _dialogPrefab;

    public GameObject _langSelect;

    private void Awake()
    {
        SaveLoad.Load();
        
        if (SaveLoad.savedGames.Count > 0)
        {
            // Each non-null save in turn becomes Game.current and goes through
            // updateGameClassObjects, so the last non-null entry wins.
            foreach (Game game in SaveLoad.savedGames)
            {
                if (game != null)
                {
                    Game.current = game;
                    Util.updateGameClassObjects();

                    if (SaveLoad.savedGames[0] == null)
                    {
                        Game.current = new Game();
                    }
                }
            }
        }

        // A null first slot makes the session start from a fresh Game even when later slots hold
        // saves. For example, [null, A] ends with a new Game after updateGameClassObjects already
        // ran for A.
        if (SaveLoad.savedGames.Count > 0 && SaveLoad.savedGames[0] == null)
        {
            Game.current = new Game();
        }

        // Covers the case of no saves at all, so the code below can read Game.current.
        if (Game.current == null)
        {
            Game.current = new Game();
        }

        if(Game.current.isLanguageSet)
        {
            _langSelect.SetActive(false);
            loadIntro();
        }
    }

    public void loadIntro()
    {
        StartCoroutine(textShow());
        _langSelect.SetActive(false);

        if (Game.current != null)
        {
            // showPlanet acts as a static hand-off. When it is set, the camera goes straight to
            // the world map and the flag is cleared, so it acts only once.
            if (GameController.showPlanet)
            {
                moveToMainMenu = false;
                toWorldsMap();
                GameController.showPlanet = false;
            }
            else if (!Game.current.introViewed)
            {
                // Until the intro is marked viewed, the camera does not move and the timed texts
                // from textShow stay in view. introViewd later moves the camera to the menu.
                moveToMainMenu = false;
            }
            else
            {
                moveToMainMenu = true;
            }
        }
    }

    public void setQuality(ExtendedButton extendedButton)
    {
        // Highlights every button whose paramOne matches the clicked one and resets the others.
        foreach (ExtendedButton btn in exButtons)
        {
            if (btn.paramOne.Equals(extendedButton.paramOne))
            {
                btn.setTextColorClicked();
            }
            else
            {
                btn.setTextColor();
            }
        }

        string[] names = QualitySettings.names;

        // Applies the index of the quality name that matches paramOne, with expensive changes
        // allowed. If no name matches, the level is unchanged.
        int i = 0;
        foreach (string name in names)
        {
            if (name.Equals(extendedButton.paramOne))
            {
                QualitySettings.SetQualityLevel(i, true);
            }

            i++;
        }
    }

    void Start()
    {
        string[] names = QualitySettings.names;

        if (exButtons != null && exButtons.Length > 0)
        {
            foreach (ExtendedButton btn in exButtons)
            {
                // Marks the button named after the active quality level, so the buttons match
                // QualitySettings on entry.
                if (btn.paramOne.Equals(names[QualitySettings.GetQualityLevel()]))
                {
                    btn.setTextColorClicked();
                }
                else
                {
                    btn.setTextColor();
                }
            }
        }
    }

    IEnumerator textShow()
    {
        // Reveals the three texts and then the continue button at 1, 6, 11 and 16 seconds after
        // loadIntro starts this.
        yield return new WaitForSeconds(1);
        _text1.SetActive(true);
        yield return new WaitForSeconds(5);
        _text2.SetActive(true);
        yield return new WaitForSeconds(5);
        _text3.SetActive(true);
        yield return new WaitForSeconds(5);
        _continueButton.SetActive(true); 
    }

    public void changeLaunguage()
    {
        moveToSettings = false;
        _langSelect.SetActive(true);
    }

    private void Update()
    {
        if (loadingOp != null)
        {
            if (slider != null)
            {
                slider.gameObject.SetActive(true);
                // Progress runs from 0 to 1 and is scaled to a 0 to 100 value.
                slider.value = loadingOp.progress * 100;
            }
        }

        if (moveToWorldMap)
        {
            // Each frame moves the camera a speed*deltaTime fraction of the remaining gap, which
            // gives an ease-out. For example, speed 2 at 60 fps closes about 3.3% per frame and
            // never lands exactly on the target.
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, worldMapCamPos.position, speed*Time.deltaTime);
        }

        if(moveToMainMenu)
        {
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, mainMenuCamPos.position, speed * Time.deltaTime);
        }

        if(moveToSettings)
        {
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, settingsCamPos.position, speed * Time.deltaTime);
        }

        if(moveToPlanetTwo)
        {
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, worldMapCamPosPlanetTwo.position, speed * Time.deltaTime);
        }

        if (charSelectPlanetTwo)
        {
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, worldMapCharSelect.position, speed * Time.deltaTime);
        }

        if (loading)
        {
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, loadingCam.position, speed * Time.deltaTime);

        }
    }

    public void deleteSaves()
    {
        GameObject go = GameObject.Instantiate(_dialogPrefab, new Vector3(0,0,0), Quaternion.identity);

        // Only the yes button gets a handler. Confirming clears Game.current and every save, saves
        // the empty list and destroys the dialog.
        go.GetComponent<DialogController>()._yesButton.onClick.AddListener(() =>
        {
            FindObjectOfType<UIHelper>().buttonClickSound();
            // Leaves Game.current null, which play handles by going to character selection.
            Game.current = null;
            SaveLoad.savedGames.Clear();
            SaveLoad.Save();
            Destroy(go);
        });
    }

    /// <summary>
    /// Stores and saves the choice, then loads that language's text. This method does not start the
    /// intro.
    /// </summary>
    public void selectLang(string lang)
    {
        Game.current.language = lang;
        Game.current.isLanguageSet = true;
        SaveLoad.Save();
        TranslationManager.instance.LoadLocalizedText(lang);
    }

    public void introViewd()
    {
        // Saving this flag makes later runs of loadIntro head to the menu. The camera then moves
        // there at once.
        Game.current.introViewed = true;
        SaveLoad.Save();
        toMenu();
    }

    public void toWorldsMap()
    {
        moveToWorldMap = true;
        moveToMainMenu = false;
        moveToSettings = false;
        moveToPlanetTwo = false;
        charSelectPlanetTwo = false;
    }

    public void play()
    {
        if(Game.current != null)
        {
            // A character with a name and a scene resumes in that scene, and one with a name but
            // no scene goes to the world map. An empty name or a null game sends the camera to
            // character selection.
            if (Game.current.character.characterName.Length > 0)
            {
                if(string.IsNullOrEmpty(Game.current.character.scene))
                {
                    toWorldsMap();
                }
                else
                {
                    moveToWorldMap = false;
                    moveToMainMenu = false;
                    moveToSettings = false;
                    moveToPlanetTwo = false;
                    loadL(Game.current.character.scene);
                }
            }
            else
            {
                moveToWorldMap = false;
                moveToMainMenu = false;
                moveToSettings = false;
                moveToPlanetTwo = false;
                charSelectPlanetTwo = true;
            }
        }
        else
        {
            moveToWorldMap = false;
            moveToMainMenu = false;
            moveToSettings = false;
            moveToPlanetTwo = false;
            charSelectPlanetTwo = true;
        }
    }

    public void toMenu()
    {
        moveToWorldMap = false;
        moveToMainMenu = true;
        moveToSettings = false;
        moveToPlanetTwo = false;
        charSelectPlanetTwo = false;
    }

    public void toSettings()
    {
        moveToWorldMap = false;
        moveToMainMenu = false;
        moveToSettings = true;
        charSelectPlanetTwo = false;
        moveToPlanetTwo = false;
    }

    public void moveToPlanettTwo()
    {
        moveToWorldMap = false;
        charSelectPlanetTwo = false;
        moveToMainMenu = false;
        moveToSettings = false;
        moveToPlanetTwo = true;
    }

    /// <summary>
    /// Same as loadLevel, except that it leaves _checkSpawnPoint unchanged. play uses it to resume
    /// a saved scene.
    /// </summary>
    void loadL(string level)
    {
        moveToWorldMap = false;
        charSelectPlanetTwo = false;
        moveToMainMenu = false;
        moveToSettings = false;
        moveToPlanetTwo = false;
        loading = true;
        SaveLoad.Save();
        StartCoroutine(StartLoad(level));
    }

    public void loadFirstLevel(string level)
    {
        // An empty name blocks loading and shows the localized "username.required" notification
        // instead.
        if(!string.IsNullOrEmpty(_name.text))
        {
            loadLevel(level);
        }
        else 
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("username.required"));
        }
    }

    public void loadLevel(string level)
    {
        _checkSpawnPoint = true;
        moveToWorldMap = false;
        charSelectPlanetTwo = false;
        moveToMainMenu = false;
        moveToSettings = false;
        moveToPlanetTwo = false;
        loading = true;
        SaveLoad.Save();
        StartCoroutine(StartLoad(level));
    }

    IEnumerator StartLoad(string level)
    {
        // The three-second delay lets the loading camera glide run before the scene load starts.
        // The coroutine then waits until loading completes.
        yield return new WaitForSeconds(3);

        loadingOp = SceneManager.LoadSceneAsync(level);
        yield return loadingOp;
        Debug.Log("Loading complete");
    }
}
