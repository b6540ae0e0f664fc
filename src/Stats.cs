/*
 * Wraps the Google Analytics helper and does nothing in the editor. Init adds the helper component
 * to the host if no instance exists and configures it, and Event sends only when a helper instance
 * is present.
 */
using UnityEngine;

public class Stats {

	public static void Init(GameObject host) {
		if (Application.isEditor) {
			return;
		}

		GoogleAnalyticsHelper GAHelper = GoogleAnalyticsHelper.Instance;

		if (GAHelper == null) {
			GAHelper = host.AddComponent<GoogleAnalyticsHelper>();
		}

		GoogleAnalyticsHelper.Settings("UA-00000000-0", "127.0.0.1");
	}

	/// <summary>
	/// Sends the event with an empty label and a value of 0.
	/// </summary>
	public static void Event(string page, string category, string action) {
		Event(page, category, action, string.Empty, 0);
	}

	public static void Event(string page, string category, string action, string opt_label, int opt_value) {
		GoogleAnalyticsHelper GAHelper = GoogleAnalyticsHelper.Instance;
		
		if (!Application.isEditor) {
			if ( GAHelper != null ) {
				GoogleAnalyticsHelper.LogEvent (page, category, action, opt_label, opt_value );
			}
		}
	}
}
