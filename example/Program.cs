// The start: does the engine host's part. It registers the scenes and prefabs, loads MainMenu
// with the save folder given (a fresh one when none), gives a new player's input (English, a
// name, Home), lets Home run a simulated minute, then prints where the game stands. Run again on
// the same folder, it continues the saved game in Home.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.PersistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Directory.CreateTempSubdirectory("farming-").FullName;
        Scenes.RegisterAll();
        Host.LoadScene("MainMenu");
        if (Game.current.character.characterName.Length == 0)
        {
            Host.Click(GameObject.Find("en"));
            Host.RunSeconds(1);
            Host.Click(GameObject.Find("Play"));
            Host.Type(GameObject.Find("Name").GetComponent<UnityEngine.UI.InputField>(), "Max");
            Host.RunSeconds(0.5f);
            Host.Click(GameObject.Find("Create"));
        }
        else
        {
            Host.Click(GameObject.Find("Play"));
        }
        Host.RunUntil(() => SceneManager.GetActiveScene().name == "Home", 10);
        Host.RunSeconds(60);

        Character c = Game.current.character;
        var inventory = Game.current.inventoryItems.GroupBy(i => i).Select(g => g.Key + " x" + g.Count());
        Host.Log("scene: " + SceneManager.GetActiveScene().name);
        Host.Log("character: " + c.characterName + " at (" + c.x + ", " + c.y + ", " + c.z + "), HP " + c.characterHP + ", food " + c.characterFood + ", water " + c.characterWater + ", armour " + c.armourName);
        Host.Log("inventory: " + string.Join(", ", inventory));
        Host.Log("save file: " + Path.Combine(Application.persistentDataPath, "spaceRancherSG.gd"));
    }
}
