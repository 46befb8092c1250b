/*
 * Stores a simulation-mode flag in PlayerPrefs as 1 or 0; a missing key reads as false.
 */
using UnityEngine;

public static class SimulationSettings
{
	private const string KEY = "SimulationSettings.isSimulationMode";

	public static bool isSimulationMode
	{
		get
		{
			return PlayerPrefs.GetInt(KEY, 0) != 0;
		}
		set
		{
			PlayerPrefs.SetInt(KEY, value ? 1 : 0);
		}
	}
}
