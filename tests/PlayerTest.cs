using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the player on the main scene with an empty prefs file of the test's own, in a given locale, and
/// returns what each step prints.
/// </summary>
public abstract class PlayerTest : IDisposable
{
	private readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
	private readonly StringWriter output = new StringWriter();

	protected GameController game
	{
		get { return GameController.instance; }
	}

	protected PlayerTest()
	{
		Console.SetOut(output);
		IAPButton.paid = false;
	}

	protected string Launch(string culture = "en-US")
	{
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
		return Printed(() => Program.Start(prefs));
	}

	/// <summary>
	/// A launch with the terms accepted, on the menu.
	/// </summary>
	protected void Menu(string culture = "en-US")
	{
		Launch(culture);
		Do("tap Accept");
		if (CUtils.IsGDPRApplicable())
		{
			Do("tap Consent");
		}
		Do("tap Back");
	}

	protected string Do(params string[] lines)
	{
		return Printed(() => Array.ForEach(lines, Program.Command));
	}

	protected GridButton Tile(int index)
	{
		return game.mLoopListView.GetShownItemByItemIndex(index).GetComponent<GridButton>();
	}

	protected string Printed(Action action)
	{
		output.GetStringBuilder().Clear();
		action();
		return output.ToString();
	}

	public void Dispose()
	{
		File.Delete(prefs);
	}
}
