/*
 * Checks the settings screen through the main-menu start: quality buttons and their highlight, the
 * camera effects that Fantastic turns on, the first-run and chosen resolution, the permission
 * scene, and the share buttons. A chosen setting is shown by turning its button and label red and
 * the others white, which ButtonColor reads. Start with a folder restarts on an existing save,
 * which lets the resolution test check that a choice survives a restart. Each test ends by
 * asserting that the host logged no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MainMenuTests;
using static Play;

// Stands in for an image effect on the main camera (off until "Fantastic").
public class CameraEffect : MonoBehaviour { }

public class SettingsTests
{
    /// <summary>
    /// Reads the button's own Image colour; the red/white colours are what mark the current choice.
    /// </summary>
    static Color ButtonColor(string name) => Go(name).GetComponent<Image>().color;

    [Fact]
    public void J5_QualityIsAppliedHighlightedAndFantasticTurnsOnTheCameraEffects()
    {
        Start();
        Assert.Equal(Color.red, ButtonColor("Good"));
        Assert.Equal(Color.red, Go("Good").GetComponentInChildren<Text>().color);
        CameraEffect effect = Camera.main.gameObject.AddComponent<CameraEffect>();
        // Starts disabled so the test can see that choosing Fantastic turns it on.
        effect.enabled = false;

        Click("Fantastic");
        // Fantastic sets quality level 5, and only its button stays highlighted.
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal(Color.red, ButtonColor("Fantastic"));
        Assert.Equal(Color.red, Go("Fantastic").GetComponentInChildren<Text>().color);
        Assert.Equal(Color.white, ButtonColor("Good"));
        Assert.True(effect.enabled);

        Click("Fast");
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // Going down to Fast does not turn the effect off again.
        Assert.True(effect.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J5_FirstRunSetsFullHdAndAChosenResolutionIsKept()
    {
        string path = Start();
        // The first run sets 1920×1080 and records that a resolution has been chosen.
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));
        Assert.True(Game.current.resolutionSet);

        Click("Res2");
        Assert.Equal((854, 480), (Screen.width, Screen.height));
        Assert.Equal(Color.red, ButtonColor("Res2"));
        Assert.Equal(Color.white, ButtonColor("Res1"));
        // The language button saves the game, which is how the chosen width gets onto disk.
        Click("en");
        Assert.Equal(854, Saved().resolutionX);

        Start(path);
        // After a restart the saved choice is used rather than the first-run default.
        Assert.NotEqual(1920, Screen.width);
        // An index with no button falls back to 1920×1080, with Res1 highlighted.
        Host.Run(() => Object.FindObjectOfType<Settings>().setResolution(99));
        Assert.Equal((1920, 1080), (Game.current.resolutionX, Game.current.resoulutionY));
        Assert.Equal(Color.red, ButtonColor("Res1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J6_PermissionSceneGoesOnToMainMenuOrShowsAnErrorWithoutButtons()
    {
        Start(null, "Permission");
        // With permission granted the scene moves to MainMenu almost at once.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 0.2f));

        Start(null, null);
        // Refused permission shows an error dialog with no yes or no button, and the scene stays
        // put.
        UniAndroidPermission.permittedSetting = false;
        Host.LoadScene("Permission");
        DialogController dialog = Object.FindObjectOfType<DialogController>();
        Assert.Equal("Error!", dialog._title.text);
        Assert.False(dialog._yesButton.gameObject.activeSelf);
        Assert.False(dialog._noButton.gameObject.activeSelf);
        Host.RunSeconds(1);
        Assert.Equal("Permission", SceneManager.GetActiveScene().name);
        // Puts the permission plugin back to its default for later tests.
        Host.ResetPlugins();
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J34_ShareButtonsOpenTheirUrls()
    {
        Start();
        // Clicks the two share buttons and the rate button in that order; each opens one URL,
        // recorded in order.
        foreach (string b in new[] { "Facebook", "Twitter", "Rate" }) Click(b);
        string[] urls = Application.OpenedUrls.ToArray();
        Assert.Equal(3, urls.Length);
        // Each share link carries the game's store page address, and the rate button opens the
        // store page itself.
        Assert.StartsWith("http://m.facebook.com/sharer.php?u=https://play.google.com/", urls[0]);
        Assert.StartsWith("https://twitter.com/intent/tweet?text=https://play.google.com/", urls[1]);
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", urls[2]);
        Assert.Empty(Host.Errors);
    }
}
