using UnityEngine;

// priorities from low to high
public enum FocusPriority
{
	medium,
	inventoryItem,
	inventoryTab,
	standard,
	aboveScreen
}


// Decides which object may act on an input: of the requests of a frame, its OnGUI included, the
// highest priority wins and is sent OnGetFocus in the next LateUpdate, if nobody holds the focus.
public class FocusManager : MonoBehaviour
{
	public static bool locked { get; protected set; }
	
	private static GameObject holder;
	private static FocusPriority holderPriority;
	private static GameObject request;
	private static FocusPriority requestPriority;
	private static int requestFrame;
	
	
	private void Awake ()
	{
		locked = false;
		holder = request = null;
	}
	
	
	private void LateUpdate ()
	{
		if (requestFrame == Time.frameCount) return;
		
		GameObject winner = request;
		request = null;
		
		if (winner == null || holder != null) return;
		
		holder = winner;
		holderPriority = requestPriority;
		holder.SendMessage ("OnGetFocus", SendMessageOptions.DontRequireReceiver);
	}
	
	
	public static void RequestFocus (GameObject _obj)
	{
		RequestFocus (_obj, FocusPriority.standard);
	}
	
	
	public static void RequestFocus (GameObject _obj, FocusPriority _priority)
	{
		if (locked || (request != null && _priority <= requestPriority)) return;
		
		request = _obj;
		requestFrame = Time.frameCount;
		requestPriority = _priority;
	}
	
	
	public static void ReleaseFocus ()
	{
		holder = null;
	}
	
	
	// frees the focus for its holder, or for anyone if null
	public static void ReleaseFocus (GameObject _obj)
	{
		if (_obj == null || _obj == holder) holder = null;
	}
	
	
	public static FocusPriority GetFocusPriority ()
	{
		return holderPriority;
	}
	
	
	public static void Lock (bool _lock)
	{
		locked = _lock;
	}
}
