/*
 * Stores two inspector-set values, a time amount defaulting to 900 and its cost.
 */
using UnityEngine;

public class LowerTimeButton : MonoBehaviour
{
    public int _timeToLower = 900;
    public int _timeToLowerCost;
}
