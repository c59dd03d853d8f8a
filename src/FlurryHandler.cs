using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;


public class FlurryHandler : MonoBehaviour
{
	[HideInInspector]
	public static FlurryHandler instance;
	
	public static string key;
	public string apiKey;
	public string apiKeyFree;
	
	public string apiKeyAndroidGoogle;
	public string apiKeyAndroidGoogleFree;
	
	public string apiKeyAndroidAmazon;
	public string apiKeyAndroidAmazon2;
	public string apiKeyAndroidAmazonFree;
	
	private bool flurryActive = false;
	
	private string tmpKeys;
	private string tmpObjects;
	
	private Dictionary <string, int> dict = new Dictionary<string, int> ();
	
	private bool sessionActive = false;
	private AndroidJavaClass cls_FlurryAgent;
	
	[DllImport ("__Internal")]
	private static extern void _Flurry_startSession (string appName);
	
	[DllImport ("__Internal")]
	private static extern void _Flurry_trackEvent (string eventName);
	
	[DllImport ("__Internal")]
	private static extern void _Flurry_trackEventWithParameters (string eventName, string objects, string keys);
	
	[DllImport ("__Internal")]
	private static extern void _Flurry_startTimedEvent (string eventName);
	
	[DllImport ("__Internal")]
	private static extern void _Flurry_startTimedEventWithParameters (string eventName, string objects, string keys);
	
	[DllImport ("__Internal")]
	private static extern void _Flurry_endTimedEvent (string eventName);
	
	
	#region Unity Interface			
	public void Awake ()
	{
		instance = this;
		key = apiKeyAndroidGoogleFree;
		StartSession ();
	}
	
	
	private void OnApplicationPause (bool _pause)
	{
		if (!_pause)
		{
			StartSession ();
		}
		else
		{
			EndSession ();
		}
	}
	
	#endregion
	
	

	
	private void StartSession ()
	{
		if (!flurryActive)
			return;
			
		Debug.Log("Flurryhandler.StartSession");

		sessionActive = true;
		
		cls_FlurryAgent = new AndroidJavaClass ("com.flurry.android.FlurryAgent");
		
		
		#if UNITY_IPHONE
		// start session
		if (flurryActive) _Flurry_startSession (key);
		
		#else
		// start session
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				if (flurryActive)
					instance.cls_FlurryAgent.CallStatic ("onStartSession", obj_Activity, key);
			}
		}
		#endif
	}
	

	private void OnDestroy ()
	{
		EndSession ();
	}
	
	
	private void EndSession ()
	{
		if (!flurryActive || !sessionActive)
			return;
		
		Dictionary <string, string> closeParams = new Dictionary<string, string>();
		foreach (var kvp in dict)
		{
			closeParams.Add (kvp.Key, kvp.Value.ToString());
		}
		LogEvent ("Close", closeParams);
		
		sessionActive = false;
		
		// stop session
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				instance.cls_FlurryAgent.CallStatic("onEndSession", obj_Activity);
			}
		}
	}
	
	
	
	public static void AddSessionEvent (string _name, int _num, bool _overwriteNum)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
			
		int val = 0;
		if (instance.dict.TryGetValue(_name, out val))
		{
			instance.dict.Remove(_name);
		}
		instance.dict.Add(_name, _overwriteNum ? _num : val+_num);
	}
	
	
	public static void LogEvent (string _eventName)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
		
		#if UNITY_IPHONE
		_Flurry_trackEvent (_eventName);
		
		#else	
		instance.cls_FlurryAgent.CallStatic ("logEvent", _eventName);
		#endif
	}
	
	
	public static void LogEvent (string _eventName, string _key, string _value)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
			
		Dictionary <string, string> dict = new Dictionary<string, string> ();
		dict.Add (_key, _value);
		
		#if UNITY_IPHONE
		ParseParameters (dict);
		_Flurry_trackEventWithParameters (_eventName, instance.tmpObjects, instance.tmpKeys);
		#else
		LogEventAndroid(_eventName, dict, false);
		#endif
	}
	
	
	public static void LogEvent (string _eventName, Dictionary <string, string> _params)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
			
		#if UNITY_IPHONE
		ParseParameters (_params);
		_Flurry_trackEventWithParameters (_eventName, instance.tmpObjects, instance.tmpKeys);
		#else
		LogEventAndroid(_eventName, _params, false);
		#endif
	}
	
	
	public static void StartTimedEvent (string _eventName)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
		
		#if UNITY_IPHONE
		_Flurry_startTimedEvent (_eventName);
		
		#else	
		instance.cls_FlurryAgent.CallStatic("logEvent", _eventName, true);
		#endif
	}
	
	
	public void StartTimedEvent (string _eventName, string _key, string _value)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
			
		Dictionary <string, string> dict = new Dictionary<string, string> ();
		dict.Add (_key, _value);
		
		#if UNITY_IPHONE
		ParseParameters (dict);
		_Flurry_startTimedEventWithParameters (_eventName, instance.tmpObjects, instance.tmpKeys);
		
		#else
		LogEventAndroid(_eventName, dict, true);
		#endif
	}
	
	
	public static void StartTimedEvent (string _eventName, Dictionary <string, string> _params)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
			
		#if UNITY_IPHONE
		ParseParameters (_params);
		_Flurry_startTimedEventWithParameters (_eventName, instance.tmpObjects, instance.tmpKeys);
		
		#else
		LogEventAndroid(_eventName, _params, true);
		#endif
	}
	
	
	public static void EndTimedEvent (string _eventName)
	{
		if (!instance.flurryActive || !instance.sessionActive)
			return;
		
		#if UNITY_IPHONE
		_Flurry_endTimedEvent (_eventName);
		
		#else
		instance.cls_FlurryAgent.CallStatic("endTimedEvent", _eventName);
		#endif
	}

	
	private static void ParseParameters(Dictionary <string, string> _params)
	{
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;
			
		foreach (var kvp in _params)
		{
			instance.tmpKeys += kvp.Key + "|";
			instance.tmpObjects += kvp.Value + "|";
		}
	}
	
	
	private static void ParseIntParameters(Dictionary <string, int> _params)
	{
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;
			
		foreach (var kvp in _params)
		{
			instance.tmpKeys += kvp.Key + "|";
			instance.tmpObjects += kvp.Value + "|";
		}
	}
	
	
	private static void LogEventAndroid(string eventId, Dictionary<string, string> parameters, bool timed)
	{
		using (AndroidJavaObject jParams = new AndroidJavaObject("java.util.HashMap", new object[0]))
		{
			System.IntPtr method_Put = AndroidJNIHelper.GetMethodID(jParams.GetRawClass (), "put",
		           "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];
			foreach (KeyValuePair<string, string> kvp in parameters)
			{
				using (AndroidJavaObject jKey = new AndroidJavaObject("java.lang.String", kvp.Key))
				{
					using (AndroidJavaObject jValue = new AndroidJavaObject("java.lang.String", kvp.Value))
					{
						args[0] = jKey;
						args[1] = jValue;
						AndroidJNI.CallObjectMethod(jParams.GetRawObject(), method_Put,
					    AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			instance.cls_FlurryAgent.CallStatic("logEvent", eventId, jParams, timed);
		}
	}
}
