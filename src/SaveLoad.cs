/*
 * Static holder for the list of saved games, persisted with BinaryFormatter to one file under
 * Application.persistentDataPath. Save puts Game.current into the first slot, or adds it when the
 * list is empty, and rewrites the whole file. Load replaces the list from that file when it
 * exists. Any exception in either method is logged and swallowed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class SaveLoad {
    public static List<Game> savedGames = new List<Game> ();
    public static void Save() {
        try {
	        if (savedGames.Count > 0) {
	        	// A null first slot is left null, yet the list is still written to disk.
	        	if (savedGames[0] != null) {
			        savedGames[0] = Game.current;
			    }
			}
			else
			{
				if (Game.current == null) {
					Game.current = new Game();
				}
				savedGames.Add(Game.current);
			}

	        BinaryFormatter bf = new BinaryFormatter();
	        // File.Create truncates any existing file, so every save rewrites it completely.
	        using (FileStream file = File.Create (Application.persistentDataPath + "/spaceRancherSG.gd")) {
		        bf.Serialize(file, SaveLoad.savedGames);
	        }
    	}
    	catch (System.Exception ex)
    	{
    		Debug.Log(ex);
    	}
    }

    public static void Load() {
    	try
    	{
	        // Without a file the list is left unchanged, which is empty on the first run.
	        if(File.Exists(Application.persistentDataPath + "/spaceRancherSG.gd")) {
	            BinaryFormatter bf = new BinaryFormatter();
	            using (FileStream file = File.Open(Application.persistentDataPath + "/spaceRancherSG.gd", FileMode.Open)) {
		            SaveLoad.savedGames = (List<Game>)bf.Deserialize(file);
	            }
	        }
		}
		catch(System.Exception ex)
		{
			Debug.Log(ex);
		}
    }
}
