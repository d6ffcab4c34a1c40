/*
 * Drives the in-game HUD and scene changes. Each frame it copies the current game's gold and space
 * money into text fields and, once a load has begun, shows the load's progress in a slider. Every
 * public route out of the scene saves through _autosave first. It then either loads at once or
 * waits for the yes button on a spawned dialog. The world-map route may play a video ad first, and
 * every route ends in asyncToLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Static, so it keeps its value across the scene load; both world-map paths set it to true
	/// just before MainMenu is loaded.
	/// </summary>
	public static bool showPlanet;

	public GameObject _loadingUI;
    public Slider slider;

    /// <summary>
    /// Stays null until asyncToLevel starts a load; Update treats a non-null value as the signal to
    /// show and fill the slider.
    /// </summary>
    private AsyncOperation loadingOp;
    public GameObject _iapUI;

	public FirebaseAuth _firebaseAuth;

	public GameObject _camera;

	public GameObject _dialogPrefab;

    public Text _moneyText;

    public Text goldText;

    public AutoSave _autosave;

    // Use this for initialization
    void Start () 
	{
		GameObject disableGo = GameObject.Find("_DisableGo");

		if (disableGo != null)
		{
			disableGo.GetComponent<DisableSceneObjcts>().disableUIObjects();
		}

		string[] names = QualitySettings.names;
		int level = QualitySettings.GetQualityLevel();

		// Only the quality level named "Fantastic" switches on every MonoBehaviour on the camera;
		// at other levels those components keep whatever enabled state they already have.
		if (names[level].Equals("Fantastic"))
        {
            foreach (var comp in _camera.GetComponents<MonoBehaviour>())
            {
                comp.enabled = true;
            }
        }
    }
	
	// Update is called once per frame
	void Update () 
	{

        goldText.text = "" + Game.current.playerGold;
        _moneyText.text = "" + Game.current.spaceMoney;

        if (loadingOp != null)
        {
            slider.gameObject.SetActive(true);
            // AsyncOperation.progress runs from 0 to 1, so the slider is expected to span 0 to
            // 100; a progress of 0.45 shows as 45.
            slider.value = loadingOp.progress * 100;
        }
   
    }

    public void goToLevelImmidiate(string level)
    {
        // Saves and loads with no confirmation dialog.
        _autosave.saveGame();

        StartCoroutine(asyncToLevel(level));
    }


    public void goToLevel(string level)
    {
        // The save runs before the dialog appears, so it happens even if yes is never pressed; the
        // dialog is destroyed here only from the yes handler.
        _autosave.saveGame();

        GameObject dialog = Instantiate(_dialogPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        dialog.GetComponent<DialogController>()._yesButton.onClick.AddListener(() => {
            FindObjectOfType<UIHelper>().buttonClickSound();
            StartCoroutine(asyncToLevel(level));
            Destroy(dialog);
        });
    }

	public void goBackToMenuWorldMap()
	{
        _autosave.saveGame();

        GameObject dialog = Instantiate(_dialogPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        dialog.GetComponent<DialogController>()._yesButton.onClick.AddListener( () => {
            FindObjectOfType<UIHelper>().buttonClickSound();
            // Non-premium builds reach MainMenu only through HandleShowResult, after the ad ends
            // or the readiness wait gives up.
            if (!BuildSettings._isPremium)
            {
                StartCoroutine(ShowAdWhenReady());
            }
            else
            {
                showPlanet = true;
                StartCoroutine(asyncToLevel("MainMenu"));
            }

            Destroy(dialog);
        });
    }

    IEnumerator ShowAdWhenReady()
    {
        // Checks once per frame; if the "video" placement is not ready within 10 s (offline, no
        // ad), it counts as a failed ad, which still loads the menu.
        float giveUpTime = Time.time + 10f;
        while (!Advertisement.IsReady("video"))
        {
            if (Time.time > giveUpTime)
            {
                HandleShowResult(ShowResult.Failed);
                yield break;
            }
            yield return null;
        }

        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show("video", options);
    }

    private void HandleShowResult(ShowResult result)
    {
        // Every result, including the Failed passed in by the timeout, sets showPlanet and loads
        // MainMenu; only Skipped and Failed are logged.
        switch (result)
        {
            case ShowResult.Finished:
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        showPlanet = true;
        StartCoroutine(asyncToLevel("MainMenu"));
    }

    public void goBackToMenu()
	{
        _autosave.saveGame();

        GameObject dialog = Instantiate(_dialogPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        dialog.GetComponent<DialogController>()._yesButton.onClick.AddListener(() => {
            FindObjectOfType<UIHelper>().buttonClickSound();
            StartCoroutine(asyncToLevel("MainMenu"));
            Destroy(dialog);
        });
    }

	public void openCloseIAPUI()
	{
		// The panel toggles only for a logged-in user; otherwise the localized "not.logged.in"
		// text is shown as a notification.
		if(_firebaseAuth.isLoggedIn())
		{
            if (_iapUI.activeInHierarchy) { _iapUI.SetActive(false); }
            else { _iapUI.SetActive(true); }
        }
        else
        {
            NotificationController.Instance.showNotification(TranslationManager.instance.getSingleLocalizedValueForKey("not.logged.in"));
        }
    }

    IEnumerator asyncToLevel(string level)
    {
        // The loading UI is turned on before the load starts, and storing the operation in
        // loadingOp lets Update display its progress.
        _loadingUI.SetActive(true);
        loadingOp = SceneManager.LoadSceneAsync(level);

        yield return loadingOp;

    }
}
