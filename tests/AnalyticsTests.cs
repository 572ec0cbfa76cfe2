/*
 * Checks the tracking requests the game emits by listening to what it prints. Requests swaps
 * Console.Out for a buffer while an action runs, then keeps only the lines that begin with
 * "[Google URL]". It splits each such URL's query into decoded name and value pairs, so a test can
 * assert single fields. Console.Out and the analytics settings are process-wide, so these tests
 * depend on the "Engine" collection and on the assembly-wide switch that turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AnalyticsTests
{
	// The parameters of each tracking request the game logs while the action runs.
	static List<Dictionary<string, string>> Requests(Action action)
	{
		// The finally restores the real console even when the action throws, so output from later
		// tests is not swallowed.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		List<Dictionary<string, string>> requests = new List<Dictionary<string, string>>();
		foreach (string line in log.ToString().Split('\n'))
		{
			if (!line.StartsWith("[Google URL]")) continue;
			// Trim drops a trailing '\r' from the split, and Substring(12) removes the
			// 12-character "[Google URL]" prefix.
			string url = line.Trim().Substring(12);
			Assert.StartsWith("http://www.google-analytics.com/__utm.gif?", url);
			Assert.DoesNotContain(" ", url);
			Dictionary<string, string> query = new Dictionary<string, string>();
			// Each pair splits at its first '=' and the value is URL-decoded. Dictionary.Add
			// throws on a repeated name, so a parameter sent twice fails the test.
			foreach (string pair in url.Substring(url.IndexOf('?') + 1).Split('&'))
				query.Add(pair.Substring(0, pair.IndexOf('=')), HttpUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1)));
			requests.Add(query);
		}
		return requests;
	}

	[Fact]
	public void SoundToggleLogsItsEventForTheScene()
	{
		Host.Boot();
		OptionsCollapsable options = (OptionsCollapsable)((StartUI)HudManager.GetActiveUI()).options;
		Host.Tap(options.button);

		// Assert.Single demands exactly one request from the tap, and it returns that request's
		// fields.
		Dictionary<string, string> hit = Assert.Single(Requests(() => Host.Tap(options.soundButton)));
		Assert.Equal("5(Beta Data*Sound Events*SFX OFF)(0)", hit["utme"]);
		Assert.Equal("event", hit["utmt"]);
		Assert.Equal("1", hit["utmdt"]);
		Assert.Equal("UA-XXXXXXXX-X", hit["utmac"]);
		// The test only checks that the same random number appears in utmn, in utmhid and, between
		// dots, inside the utmcc cookie value.
		Assert.Equal(hit["utmn"], hit["utmhid"]);
		Assert.Contains("." + hit["utmn"] + ".", hit["utmcc"]);
	}

	[Fact]
	public void EventFieldsFollowLabelActionAndDomain()
	{
		List<Dictionary<string, string>> hits = Requests(() =>
		{
			GoogleAnalyticsHelper.LogEvent("", "Wagons & Drills", "Per run", "", 7);
			GoogleAnalyticsHelper.LogEvent("", "Beta Data", "Purchases", "A & B", 7);
			GoogleAnalyticsHelper.LogEvent("", "Beta Data", "", "x", 7);
			// After the settings change, LogPage must add no request, since the count below is 3.
			// The finally restores the account and domain the other tests expect.
			GoogleAnalyticsHelper.Settings("UA-1", "");
			try { GoogleAnalyticsHelper.LogPage("ignored"); }
			finally { GoogleAnalyticsHelper.Settings("UA-XXXXXXXX-X", "127.0.0.1"); }
		});

		Assert.Equal(3, hits.Count);
		// With an empty label, the event string stops after the action, and the value 7 is not
		// written either.
		Assert.Equal("5(Wagons & Drills*Per run)", hits[0]["utme"]);
		Assert.Equal("5(Beta Data*Purchases*A & B)(7)", hits[1]["utme"]);
		// With an empty action the call still sends a request, but it carries no event fields.
		Assert.False(hits[2].ContainsKey("utme") || hits[2].ContainsKey("utmt"));
	}
}
