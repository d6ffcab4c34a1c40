/*
 * Highlights the quality and resolution buttons that match the current settings and applies the
 * player's choices. Start marks the active quality name and current screen size and, on the first
 * run for the save, forces 1920 x 1080 fullscreen and records that in Game.current. setQuality and
 * setResolution act as button handlers: each recolours its group so only the matching button shows
 * the clicked colour, then applies the setting. A quality button's paramOne must equal a
 * QualitySettings name, and a resolution button's must read width, " x ", height.
 */
using UnityEngine;
using UnityEngine.UI;
public class Settings : MonoBehaviour
{
    public ExtendedButton[] exButtons;
    public ExtendedButton[] exButtonsReso;
    public GameObject _resoultionsContainer, _resButton;
    public void Start()
    {
        string[] names = QualitySettings.names;

        //iterate all qualty level
        if (exButtons != null && exButtons.Length > 0)
        {
            foreach (ExtendedButton but in exButtons)
            {
                // The current level indexes QualitySettings.names, giving the name of the active
                // level.
                if (but.paramOne.Equals(names[QualitySettings.GetQualityLevel()]))
                {
                    but.setButtonColorClicked();
                }
                else
                {
                    but.setButtonColor();
                }
            }
        }

        //iterate all resolutions
        Resolution res = Screen.currentResolution;
        if (exButtonsReso != null && exButtonsReso.Length > 0)
        {
            foreach (ExtendedButton resoEx in exButtonsReso)
            {
                // Compared against text such as "1920 x 1080", so the spacing in paramOne must
                // match exactly.
                if (resoEx.paramOne.Equals(res.width + " x " + res.height))
                {
                    resoEx.setButtonColorClicked();
                }
                else
                {
                    resoEx.setButtonColor();
                }
            }
        }

        // Once resolutionSet is true, later starts skip this and leave the screen size as it is.
        if (!Game.current.resolutionSet)
        {
            Game.current.resolutionX = 1920;
            Game.current.resoulutionY = 1080;
            Screen.SetResolution(Game.current.resolutionX, Game.current.resoulutionY, true);
            Game.current.resolutionSet = true;
        }
    }

    public void setQuality(ExtendedButton extendedButton)
    {
        foreach (ExtendedButton but in exButtons)
        {
            if (but.paramOne.Equals(extendedButton.paramOne))
            {
                but.setButtonColorClicked();
            }
            else
            {
                but.setButtonColor();
            }
        }

        string[] names = QualitySettings.names;

        // A name equal to the button's paramOne is applied; with no match the level stays as it
        // was.
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i].Equals(extendedButton.paramOne))
            {
                // The true argument lets Unity apply expensive changes such as anti-aliasing right
                // away.
                QualitySettings.SetQualityLevel(i, true);
            }
        }

        int qualityLevel = QualitySettings.GetQualityLevel();
        // Only the "Fantastic" level turns on every MonoBehaviour on the main camera; other levels
        // leave their enabled state unchanged.
        if (names[qualityLevel].Equals("Fantastic"))
        {
            //enable all effects on the main camera
            foreach (MonoBehaviour mb in Camera.main.GetComponents<MonoBehaviour>())
            {
                mb.enabled = true;
            }
        }

    }

    public void setResolution(int index)
    {
        // Fixed sizes per index, e.g. 7 gives 1480 x 720; any index outside 0 to 12 falls back to
        // 1920 x 1080.
        switch (index)
        {
            case 0:
                Game.current.resolutionX = 1280;
                Game.current.resoulutionY = 720;
                break;
            case 1:
                Game.current.resolutionX = 1920;
                Game.current.resoulutionY = 1080;
                break;
            case 2:
                Game.current.resolutionX = 854;
                Game.current.resoulutionY = 480;
                break;
            case 3:
                Game.current.resolutionX = 800;
                Game.current.resoulutionY = 480;
                break;
            case 4:
                Game.current.resolutionX = 960;
                Game.current.resoulutionY = 540;
                break;
            case 5:
                Game.current.resolutionX = 1024;
                Game.current.resoulutionY = 600;
                break;
            case 6:
                Game.current.resolutionX = 1280;
                Game.current.resoulutionY = 800;
                break;
            case 7:
                Game.current.resolutionX = 1480;
                Game.current.resoulutionY = 720;
                break;
            case 8:
                Game.current.resolutionX = 1768;
                Game.current.resoulutionY = 992;
                break;
            case 9:
                Game.current.resolutionX = 1680;
                Game.current.resoulutionY = 1050;
                break;
            case 10:
                Game.current.resolutionX = 1600;
                Game.current.resoulutionY = 1024;
                break;
            case 11:
                Game.current.resolutionX = 1600;
                Game.current.resoulutionY = 900;
                break;
            case 12:
                Game.current.resolutionX = 2220;
                Game.current.resoulutionY = 1080;
                break;
            default:
                Game.current.resolutionX = 1920;
                Game.current.resoulutionY = 1080;
                break;
        }
        // Always fullscreen, whatever the chosen size.
        Screen.SetResolution(Game.current.resolutionX, Game.current.resoulutionY, true);

        //iterate all resolutions
        foreach (ExtendedButton resoEx in exButtonsReso)
        {
            // Matches against the stored size rather than Screen.currentResolution, so the chosen
            // button lights up as soon as it is picked.
            if (resoEx.paramOne.Equals(Game.current.resolutionX + " x " + Game.current.resoulutionY))
            {
                resoEx.setButtonColorClicked();
            }
            else
            {
                resoEx.setButtonColor();
            }
        }

    }
}
