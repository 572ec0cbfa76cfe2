using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Static helper that builds one tracking-pixel request per call from a query string of utm
/// parameters and sends it without reading the response.
/// </summary>
public class GoogleAnalyticsHelper
{
	// Initialize the class
	private static readonly GoogleAnalyticsHelper instance = new GoogleAnalyticsHelper();

	// The following can be modified
	private static string accountid = "UA-XXXXXXXX-X";
	/// <summary>
	/// LogEvent aborts only when this is empty, so the default host still lets requests go out.
	/// </summary>
	private static string domain = "127.0.0.1";

	// Internal use variables
	private static Hashtable requestParams = new Hashtable();

	// Test settings
	public static void Settings(string p_accountid, string p_domain)
	{
		domain = p_domain;
		accountid = p_accountid;
	}

	/// <summary>
	/// Log a page visit
	/// </summary>
	/// <param name="page">
	/// Page path, when passing an empty string the current Unity scene name will be used.
	/// </param>
	///
	public static void LogPage(string page)
	{
		// Empty category and action make LogEvent skip the event fields, so this sends a plain
		// page hit.
		LogEvent(page, string.Empty, string.Empty, string.Empty, 0);
	}


	/// <summary>
	/// Log an event
	/// </summary>
	/// <param name="page">
	/// Page path, when passing an empty string the current Unity scene name will be used.
	/// </param>
	/// <param name="category">
	/// A string used for event category. Leave empty for basic GA tracking only.
	/// </param>
	/// <param name="action">
	/// A string used for event action. Also required for an event.
	/// </param>
	/// <param name="opt_label">
	/// An optional event label. Leave empty for none
	/// </param>
	/// <param name="opt_value">
	/// An optional even value. This is an int!
	/// </param>
	public static void LogEvent(string page, string category, string action, string opt_label, int opt_value)
	{
		// Exit if there is no domain name
		if (domain.Length == 0)
		{
			Debug.Log("GoogleAnalytics settings not set!");
			return;
		}

		// Set up a bunch of random numbers.  They may not be neccessary but seem to like it.
		long r1 = UnityEngine.Random.Range(10000000, 99999999);
		// Reused as both utmn and utmhid, so the two always match within one request.
		long r2 = UnityEngine.Random.Range(1000000000, 2000000000);
		long epoch = GetEpochTime();

		string encoded = "%3D";
		string sep = "%7C";

		// Everything gets sent in as a big string.  This honestly is not pretty but it works.
		string utma = r1 + "." + r2 + "." + epoch + "." + epoch + "." + epoch + ".2" + WWW.EscapeURL(";") + WWW.EscapeURL("+");
		string utmz = "utmcsr" + encoded + "(direct)" + sep + "utmccn" + encoded + "(direct)" + sep + "utmcmd" + encoded + "(none)" + WWW.EscapeURL(";");
		// Built from the same r1 and epoch as utma, so both cookie parts stay consistent for one
		// hit.
		string cookie = r1 + "" + "." + "" + epoch + "" + "2" + "." + "2" + "." + "2" + "." + utmz;

		// Default the page to the current scene name if it didn't get passed in.
		if (page.Length == 0)
			page = Application.loadedLevelName;

		// Clear out old vars, then set up the new ones.
		requestParams.Clear();
		// requestParams is a shared static table and Add throws on a duplicate key, which is why
		// Clear must run first.
		requestParams.Add("utmwv", "4.6.5");
		requestParams.Add("utmn", r2.ToString());
		requestParams.Add("utmhn", WWW.EscapeURL(domain));
		requestParams.Add("utmcs", "ISO-8859-1");
		requestParams.Add("utmsr", Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString());
		requestParams.Add("utmsc", "24-bit");
		requestParams.Add("utmul", "nl");
		requestParams.Add("utmje", "0");
		requestParams.Add("utmfl", "-");
		requestParams.Add("utmdt", WWW.EscapeURL(page));
		requestParams.Add("utmhid", r2.ToString());
		requestParams.Add("utmr", "-");
		requestParams.Add("utmp", WWW.EscapeURL(page));
		requestParams.Add("utmac", accountid);
		requestParams.Add("utmcc", "__utma" + encoded + utma + "__utmz" + encoded + cookie);
		
		// If there is a seperate category/action/label, convert it to event format
		if (category.Length > 0 && action.Length > 0) {
			// Both category and action must be non-empty, otherwise the hit stays a page view;
			// e.g. "Beta Data","Player Hits" gives "5(Beta Data*Player Hits".
			string utme = "5(" + category + "*" + action;
			if(opt_label.Length > 0) {
				// The value is sent only together with a label; with no label opt_value is
				// dropped.
				utme += "*" + opt_label + ")(" + opt_value.ToString() + ")";
			} else {
				utme += ")";
			}
			requestParams.Add("utme", WWW.EscapeURL(utme));
			requestParams.Add("utmt", "event");
		}

		// Set up the list and convert to a string
		ArrayList list = new ArrayList();

		// Hashtable key order is not defined, so parameter order in the URL can vary between
		// calls.
		foreach (string key in requestParams.Keys)
			list.Add ( key + "=" + requestParams[key]);
		
		string url = "http://www.google-analytics.com/__utm.gif?" + string.Join("&", (string[])list.ToArray(typeof(string)));

		// Feed in the string, and send it off to urchin.  Don't do anything with the response.
		Debug.Log ("[Google URL]" + url );
		// The request is fired and its result never read; failures go unnoticed.
		new WWW(url);
	}

	/// <summary>
	/// Return the number of seconds since 1970 as a long.   Just used for the random numbers.
	/// </summary>
	private static long GetEpochTime()
	{
		// Get the current time
		DateTime timenow = System.DateTime.Now;
		// Parsed from a string under the current culture and compared with local time, so the
		// result is local seconds, not UTC.
		DateTime Jan1st1970 = Convert.ToDateTime("1/1/1970 0:00:00 AM");
		
		// Subtract for the time difference.
		TimeSpan timeDiff = timenow.Subtract(Jan1st1970);

		// Save it as a long, in case the unix time rolls over an integer
		long elapsedSeconds=(((((timeDiff.Days*24) + timeDiff.Hours)*60)+timeDiff.Minutes))*60+timeDiff.Seconds;
		
		return elapsedSeconds;
	}
}
