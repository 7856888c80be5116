using UnityEngine;

/// <summary>
/// Fits its canvas to the screen's safe area, leaving the banner's height at the bottom while ads are on.
/// </summary>
public class AdjustRectTransformForSafeArea : MonoBehaviour
{
	public float bannerHeight = 150;

	void Start()
	{
		AdjustScreen();
	}

	public void AdjustScreen()
	{
		Rect safeArea = Screen.safeArea;
		float bottom = CUtils.IsAdsRemoved() ? safeArea.y : safeArea.y + bannerHeight;
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.anchorMin = new Vector2(safeArea.x / Screen.width, bottom / Screen.height);
		rectTransform.anchorMax = new Vector2(safeArea.xMax / Screen.width, safeArea.yMax / Screen.height);
	}
}
