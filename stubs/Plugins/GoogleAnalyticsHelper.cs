// Stand-in for the GoogleAnalyticsHelper analytics plug-in: no network, it keeps the events it is given.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsHelper : MonoBehaviour
{
	// Not in the plug-in: one logged event.
	public class Event
	{
		public string page;
		public string category;
		public string action;
	}

	public static GoogleAnalyticsHelper Instance { get; private set; }

	// Not in the plug-in: the events LogEvent was given, for the host to read.
	public static readonly List<Event> events = new List<Event>();

	void Awake()
	{
		Instance = this;
	}

	public static void Settings(string accountId, string domain)
	{
	}

	public static void LogEvent(string page, string category, string action, string label, int value)
	{
		events.Add(new Event { page = page, category = category, action = action });
	}
}
