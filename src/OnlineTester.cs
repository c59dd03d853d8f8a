/*
 * Polls Unity's internet reachability every frame and tells registered listeners whenever it
 * switches between reachable and not. The state lives in a static property, and the listener list
 * sits on the single instance, which survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnlineTester : MonoBehaviour
{
	public bool editorOnline;
	
	// IS online?
	public static bool online { get; protected set; }

	private static OnlineTester instance;
	
	private List<OnlineStateChangeDelegate> callbacks;
	
	
	private void Awake ()
	{
		instance = this;
		callbacks = new List<OnlineStateChangeDelegate>();
	}
	
	
	private void Start ()
	{
		DontDestroyOnLoad (gameObject);

		// Start records the initial state without callbacks; only later changes seen in Update
		// notify listeners.
		CheckOnline (false);
	}
	
	
	private void Update ()
	{
		CheckOnline (true);
	}
	
	
	public static void AddCallback (OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Add (_callback);
	}
	
	
	public static void RemoveCallback (OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Remove (_callback);
	}
	
	
	private void CheckOnline (bool _callbacks)
	{
		bool old = online;
		
		// Any reachability other than NotReachable, whether by carrier or local network, counts as
		// online.
		online = (NetworkReachability.NotReachable != Application.internetReachability);
		
		if (old != online)
		{
			Debug.Log (online ? "OnlineTester: now online" : "OnlineTester: now offline");
			if (_callbacks)
				for (int i = 0; i < callbacks.Count; i++) callbacks[i] (online);
		}
	}
}
