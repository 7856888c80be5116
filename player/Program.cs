// The host's part: loads the main scene, runs its frames and turns typed lines into a person's input. After
// each line it runs about a second of frames and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EasyMobile;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	// The game time run after each line: enough for a fade and a dialog's delay to settle.
	private const float Settle = 1.25f;

	public static void Main()
	{
		Start("playerprefs.txt");
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
		{
			Command(line);
		}
		if (!Application.isQuitting)
		{
			Application.Quit();
		}
	}

	public static void Start(string prefsFile)
	{
		PlayerPrefs.Load(prefsFile);
		MainScene.Load();
		Show(Settle);
	}

	public static void Command(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : string.Empty;
		float seconds = Settle;
		switch (words[0])
		{
			case "tap":
				Tap(OnScreen(DrawOrder()).FirstOrDefault(b => b.name == arg), arg);
				break;
			case "tile":
				LoopStaggeredGridViewItem item = GameController.instance.mLoopListView.GetShownItemByItemIndex(int.Parse(arg));
				Tap(item != null && OnScreen(item.gameObject, DrawOrder()) ? item.gameObject : null, "tile " + arg);
				break;
			case "tiles":
				LoopStaggeredGridView grid = GameController.instance.mLoopListView;
				Console.WriteLine(string.Join(" ", Enumerable.Range(0, int.MaxValue).TakeWhile(i => grid.GetShownItemByItemIndex(i) != null).Select(i => i + ":" + Describe(grid.GetShownItemByItemIndex(i).GetComponent<GridButton>()))));
				return;
			case "drag":
				Input.pointerHeld = true;
				Input.pointerDeltaX = float.Parse(arg, CultureInfo.InvariantCulture);
				break;
			case "key":
				Input.keyDown = arg == "escape" ? KeyCode.Escape : KeyCode.None;
				break;
			case "alert":
				if (NativeUI.AlertPopup.open != null)
				{
					NativeUI.AlertPopup.open.Answer(int.Parse(arg));
				}
				break;
			case "wait":
				seconds = float.Parse(arg, CultureInfo.InvariantCulture);
				break;
			default:
				Console.WriteLine("commands: tap NAME, tile N, tiles, drag DX, key escape, alert N, wait S");
				return;
		}
		Show(seconds);
	}

	private static void Tap(GameObject button, string name)
	{
		if (button == null)
		{
			Console.WriteLine("not on screen: " + name);
			return;
		}
		button.GetComponent<Button>().onClick.Invoke();
	}

	private static string Describe(GridButton tile)
	{
		if (tile.indexText.text != string.Empty)
		{
			return "#" + tile.indexText.text + (tile.AdLocked.activeSelf ? "(locked)" : string.Empty);
		}
		return tile.image.sprite.name.StartsWith("crosspromo_ads/") ? "promo" : "finished";
	}

	/// <summary>
	/// Runs the frames, then prints the canvas shown, the dialogs open, the buttons that can be tapped and,
	/// while a puzzle is open, the rotation center's turn.
	/// </summary>
	private static void Show(float seconds)
	{
		EngineLoop.Run(seconds);
		if (Application.isQuitting)
		{
			return;
		}
		GameController game = GameController.instance;
		string canvas = string.Join(",", new[] { game.MENU, game.GAME, game.SETTINGS, game.TUTORIAL }.Where(c => c.alpha > 0).Select(c => c.name));
		string dialogs = string.Join(",", new[] { game.termsDialog, game.gdprScreen, game.rateDialog, game.rewardDialog }.Where(d => d.activeSelf).Select(d => d.name));
		string buttons = string.Join(" ", OnScreen(DrawOrder()).Select(b => b.name + (b.GetComponent<Text>() == null ? string.Empty : "(" + b.GetComponent<Text>().text + ")")));
		Console.WriteLine("[" + canvas + "] dialogs: " + dialogs + " | buttons: " + buttons + (game.GAME.alpha > 0 ? " | turn: " + game.rotationCenter.turn : string.Empty));
	}

	private static List<GameObject> DrawOrder()
	{
		List<GameObject> order = new List<GameObject>();
		foreach (GameObject root in EngineLoop.roots.ToArray())
		{
			Walk(root.transform, order);
		}
		return order;
	}

	private static void Walk(Transform transform, List<GameObject> order)
	{
		order.Add(transform.gameObject);
		for (int i = 0; i < transform.childCount; i++)
		{
			Walk(transform.GetChild(i), order);
		}
	}

	/// <summary>
	/// The scene's buttons, grid tiles aside, that a tap reaches.
	/// </summary>
	private static IEnumerable<GameObject> OnScreen(List<GameObject> order)
	{
		return order.Where(o => o.GetComponent<Button>() != null && o.GetComponent<GridButton>() == null && OnScreen(o, order));
	}

	/// <summary>
	/// A tap reaches a button that is active, in canvas groups that take taps, and not under an image that
	/// takes taps and is drawn after it (the fade and the dialogs' overlay).
	/// </summary>
	private static bool OnScreen(GameObject button, List<GameObject> order)
	{
		if (!button.activeInHierarchy)
		{
			return false;
		}
		for (Transform t = button.transform; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && !(group.interactable && group.blocksRaycasts))
			{
				return false;
			}
		}
		return !order.Skip(order.IndexOf(button) + 1).Any(o => o.activeInHierarchy && !o.transform.IsChildOf(button.transform) && o.GetComponent<Image>() != null && o.GetComponent<Image>().raycastTarget);
	}
}
