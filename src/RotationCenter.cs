using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a picture cut into parts that turn with the pointer; the picture is solved when they line up.
/// </summary>
public class RotationCenter : MonoBehaviour
{
	public SpriteRenderer imageSR;
	public int partCount = 4;
	public float tolerance = 3;
	public float turn;

	private List<Transform> parts = new List<Transform>();
	private bool finished;

	public void SplitImage(int spriteIndex)
	{
		DestroyParts();
		Rect whole = imageSR.sprite.rect;
		float height = whole.height / partCount;
		for (int i = 0; i < partCount; i++)
		{
			GameObject part = new GameObject("Part " + i);
			part.transform.SetParent(transform);
			part.AddComponent<SpriteRenderer>().sprite = Sprite.Create(imageSR.sprite.texture, new Rect(whole.x, whole.y + i * height, whole.width, height), new Vector2(0.5f, 0.5f));
			parts.Add(part.transform);
		}
		imageSR.enabled = false;
		// The start angle comes from the picture index, so a picture always starts the same.
		Turn(40 + spriteIndex * 37 % 100);
	}

	void Update()
	{
		if (parts.Count == 0 || finished || !Input.GetMouseButton(0))
		{
			return;
		}
		Turn(turn + Input.GetAxis("Mouse X"));
		if (Mathf.Abs(turn) < tolerance)
		{
			Turn(0);
			imageSR.enabled = true;
			finished = true;
			GameController.instance.ImageFinished();
		}
	}

	/// <summary>
	/// Each part shows the turn times its depth, so the parts line up only as the turn comes back to zero.
	/// </summary>
	private void Turn(float angle)
	{
		turn = angle;
		for (int i = 0; i < parts.Count; i++)
		{
			parts[i].localEulerAngles = new Vector3(0, 0, turn * (i + 1));
		}
	}

	public void DestroyParts()
	{
		foreach (Transform part in parts)
		{
			Destroy(part.gameObject);
		}
		parts.Clear();
		finished = false;
		Turn(0);
		imageSR.enabled = true;
	}
}
