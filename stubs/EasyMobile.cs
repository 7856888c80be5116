// Stand-in for the EasyMobile plug-in: the region check answers from the machine's locale, and the native
// toasts, alerts and sharing print what the device would show. The host answers an open alert.
using System;
using System.Globalization;
using UnityEngine;

namespace EasyMobile
{
	public enum EEARegionStatus { Unknown, InEEA, NotInEEA }

	public static class Privacy
	{
		private static readonly string[] EEACountries = { "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO" };

		public static void IsInEEARegion(Action<EEARegionStatus> callback)
		{
			string culture = CultureInfo.CurrentCulture.Name;
			if (!culture.Contains("-")) callback(EEARegionStatus.Unknown);
			else callback(Array.IndexOf(EEACountries, new RegionInfo(culture).TwoLetterISORegionName) >= 0 ? EEARegionStatus.InEEA : EEARegionStatus.NotInEEA);
		}
	}

	public static class NativeUI
	{
		public class AlertPopup
		{
			public static AlertPopup open;
			public event Action<int> OnComplete;

			/// <summary>
			/// Answer and the static open it clears are host hooks standing in for the user's tap;
			/// the plug-in's own popup reports that tap through OnComplete.
			/// </summary>
			public void Answer(int buttonIndex)
			{
				open = null;
				if (OnComplete != null) OnComplete(buttonIndex);
			}
		}

		public static void ShowToast(string message, bool isLongToast)
		{
			Console.WriteLine("toast: " + message);
		}

		public static AlertPopup ShowTwoButtonAlert(string title, string message, string button1, string button2)
		{
			Console.WriteLine("alert: " + title + " " + message + " [0: " + button1 + "] [1: " + button2 + "]");
			AlertPopup.open = new AlertPopup();
			return AlertPopup.open;
		}
	}

	public static class Sharing
	{
		public static void ShareTexture2D(Texture2D texture, string filename, string message, string subject)
		{
			Console.WriteLine("share: " + texture.name + " \"" + message + "\"");
		}
	}
}
