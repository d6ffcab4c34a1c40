/*
 * Stores one scene's log-off time as separate local-time fields. Year 0 marks a scene with no save
 * yet, which SaveController skips.
 */
using UnityEngine;

[System.Serializable]
public class SystemDateTimeScene
{
	public int logOffSystemTimeYear = 0;
    public int logOffSystemTimeMonth = 0;
    public int logOffSystemTimeDay = 0;
    public int logOffSystemTimeHour = 0;
    public int logOffSystemTimeMinute = 0;
    public int logOffSystemTimeSecond = 0;
}
