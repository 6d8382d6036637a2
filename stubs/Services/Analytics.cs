// Stand-in for the analytics plugins (AndroidGoogleAnalytics on SA_Singleton, GA.API.Design): views and events are recorded.
using System.Collections.Generic;

public abstract class SA_Singleton<T> where T : class, new()
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) instance = new T();
			return instance;
		}
	}
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	public List<string> views = new List<string>();

	public void SendView(string view) { views.Add(view); }
}

public static class GA
{
	public static class API
	{
		public static class Design
		{
			public static List<string> events = new List<string>();

			/// <summary>
			/// The value is ignored; only the event name is recorded, nothing sent.
			/// </summary>
			public static void NewEvent(string eventName, float value) { events.Add(eventName); }
		}
	}
}
