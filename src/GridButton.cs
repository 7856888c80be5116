using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GridButton : MonoBehaviour
{
	public Image image;
	public GameObject AdLocked;
	public Text indexText;
	public bool videoToUnlock;
	public float animationTime = 0.3f;

	/// <summary>
	/// A short spin of the tile when its picture opens.
	/// </summary>
	public void Roll()
	{
		StartCoroutine(Animate(t => transform.localEulerAngles = new Vector3(0, 0, 360 * t)));
	}

	/// <summary>
	/// A short grow-in of the tile's picture when it comes back finished.
	/// </summary>
	public void Appear()
	{
		image.gameObject.SetActive(true);
		StartCoroutine(Animate(t => image.transform.localScale = new Vector3(t, t, 1)));
	}

	private IEnumerator Animate(Action<float> step)
	{
		for (float t = 0; t < 1; t += Time.deltaTime / animationTime)
		{
			step(t);
			yield return null;
		}
		step(1);
	}
}
