/*
 * Shows the current character's food and water as percentage labels and lowers each by one every
 * 30 seconds, starting 30 seconds after Start. A value at or below 25 turns its label red, and any
 * higher value turns it white. Start and updateUI apply the same labelling; lowerFoodWater
 * decrements the shared Game.current.character values and then calls updateUI to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodWaterSystem : MonoBehaviour {

    public Text _foodPercent;
    public Text _waterPercent;

	// Use this for initialization
	void Start () {
        _foodPercent.text = Game.current.character.characterFood + " %";
        _waterPercent.text = Game.current.character.characterWater + " %";
        if (Game.current.character.characterFood <= 25)
        {
            _foodPercent.color = Color.red;
        } else
        {
            _foodPercent.color = Color.white;
        }
        if (Game.current.character.characterWater <= 25)
        {
            _waterPercent.color = Color.red;
        } else
        {
            _waterPercent.color = Color.white;
        }
        // InvokeRepeating finds the method by name, so renaming lowerFoodWater without changing
        // this string stops the drain.
        InvokeRepeating("lowerFoodWater", 30f, 30f);
	}

    void lowerFoodWater()
    {
        // Nothing here stops at zero; each tick keeps subtracting one.
        Game.current.character.characterFood--;
        Game.current.character.characterWater--;
        updateUI();
    }

    /// <summary>
    /// Public so other code can redraw after changing food or water; Game.current must be set
    /// before it runs.
    /// </summary>
    public void updateUI()
    {
        _foodPercent.text = Game.current.character.characterFood + " %";
        _waterPercent.text = Game.current.character.characterWater + " %";
        if (Game.current.character.characterFood <= 25)
        {
            _foodPercent.color = Color.red;
        }
        else
        {
            _foodPercent.color = Color.white;
        }
        if (Game.current.character.characterWater <= 25)
        {
            _waterPercent.color = Color.red;
        }
        else
        {
            _waterPercent.color = Color.white;
        }

    }
}
