// Stands in for the GameAnalytics SDK: events are logged and kept in GA.Events instead of being sent.
using System.Collections.Generic;

public static class GA
{
	/// <summary>
	/// Every event sent, one line each, in order.
	/// </summary>
	public static readonly List<string> Events = new List<string>();

	private static void Record(string line)
	{
		Events.Add(line);
		UnityEngine.Debug.Log("GA " + line);
	}

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName)
			{
				Record("Design " + eventName);
			}

			public static void NewEvent(string eventName, float value)
			{
				Record("Design " + eventName + " " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		public static class Business
		{
			public static void NewEvent(string eventName, string currency, int amount)
			{
				Record("Business " + eventName + " " + currency + " " + amount);
			}
		}
	}
}
