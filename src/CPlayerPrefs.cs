/*
 * A thin wrapper that writes the PlayerPrefs to storage.
 */
using UnityEngine;

public static class CPlayerPrefs
{
	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
