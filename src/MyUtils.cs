/*
 * Shows or hides a CanvasGroup completely: alpha, interactable and blocksRaycasts change together,
 * so a hidden screen is both invisible and can't be tapped.
 */
using UnityEngine;

public static class MyUtils
{
	public static void HideAllCGs(CanvasGroup[] cgs)
	{
		foreach (CanvasGroup cg in cgs)
		{
			SetCG(cg, false);
		}
	}

	public static void EnableCG(CanvasGroup cg)
	{
		SetCG(cg, true);
	}

	private static void SetCG(CanvasGroup cg, bool shown)
	{
		cg.alpha = shown ? 1 : 0;
		cg.interactable = shown;
		cg.blocksRaycasts = shown;
	}
}
