// Stand-in for the head-tracking device plugin: there is no device here, so it is available only when the host says so.
public class HeadTrackingEvent
{
	public bool isTracking;
	public float x;
	public float y;
}

public static class HeadTrackingReceiver
{
	public static bool isAvailable;
	public static HeadTrackingEvent lastEvent;
}
