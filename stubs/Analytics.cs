// Stand-in for the Unity analytics service and its SDK start-up behaviour: events are printed
// and kept for a reader, nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static List<KeyValuePair<string, IDictionary<string, object>>> m_sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			m_sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Console.WriteLine("Analytics: " + customEventName + " " + string.Join(", ", eventData));
		}
	}
}

public class UnityAnalyticsIntegration : MonoBehaviour
{
}
