/*
 * Shows Google Mobile Ads interstitials with a minimum gap between them. Start creates a single
 * interstitial, hooks its events and requests the first ad. The static ShowIntertitial shows the
 * ad only when the gap has passed and an ad is loaded. Closing an ad stamps the time and starts
 * PreloadTimer, which requests the next ad after preloadDelayInSeconds.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdmobWrapper : MonoBehaviour
{
	public float minDelayInSeconds = 120;		// delay between two interstitials
	public float preloadDelayInSeconds = 100;	// time that needs to have elapsed before we START preloading the next interstitial ad
	
	public string keyIOS;
	public string keyGoogle;
	public GUIStyle styleTestWarning;
	
	private float lastIntertitial;
	private static AdmobWrapper instance;
	
	private string key;
	
	private string testID;
	
	private int numLoaded;
	private int numShown;

	
	private void Start()
	{
		instance = this;
		// Setting the last time to minus the delay lets the first call pass at once: with 120, the
		// check is time >= -120 + 120 = 0.
		lastIntertitial = -minDelayInSeconds;

		testID = UnityEngine.Random.Range (100000, 9999999).ToString ();

		key = keyGoogle;
		
		Debug.Log ("AdmobWrapper: Start() - key: " + key);

		interstitial = new GoogleMobileAds.Api.InterstitialAd(instance.key);
		interstitial.AdClosed += HandleAdClosed;
		interstitial.AdLoaded += AdLoaded;
		interstitial.AdFailedToLoad += AdFailedToLoad;
		LoadNew ();
	}
	
	
	public void HandleAdClosed(object sender, EventArgs args)
	{
		Debug.Log("AdmobWrapper: HandleAdClosed()");
		// The gap is measured from when the ad closes, not from when it was shown, so time spent
		// on screen does not count toward it.
		lastIntertitial = Time.unscaledTime;
		
		// With the defaults, an ad closed at 500 s is requested again at 600 s and the next one
		// may show from 620 s, so loading starts before the gap ends.
		StartCoroutine (PreloadTimer ());
	}
	
	
	private void Init()
	{
	}

	
	public void OnDestroy()
	{
		if (interstitial != null)
			interstitial.Destroy();
	}

	
	public static void ShowIntertitial()
	{
		// time has to have elapsed since last interstitial
		if (Time.unscaledTime >= instance.lastIntertitial + instance.minDelayInSeconds)
		{
			if (instance.interstitial == null)
			{
				Debug.Log("AdmobWrapper: ShowIntertitial() - not loaded");
				instance.LoadNew ();
			}
			else if (instance.interstitial.IsLoaded())
			{
				Debug.Log("AdmobWrapper: ShowIntertitial()");
				instance.interstitial.Show();	
			}
			else
			{
				Debug.Log("AdmobWrapper: ShowIntertitial() - waiting");
			}
		}
		else
		{
			Debug.Log("AdmobWrapper: ShowIntertitial() - delay still active");
		}
	}
	
	
	private void LoadNew ()
	{
		// The pre-increment counts each request, starting at 1.
		Debug.Log("AdmobWrapper: LoadNew() " + instance.key + " nr." + ++numLoaded);
		
		GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
		if (request == null)
			Debug.Log("AdmobWrapper: request == null");
		else
			Debug.Log("AdmobWrapper: request = " + request.ToString());
	
		instance.interstitial.LoadAd(request);
	}
	
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	
	public void AdLoaded(object sender, EventArgs args)
	{
		Debug.Log("AdmobWrapper: AdLoaded()");
	}
	
	
	public void AdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
	{
		Debug.Log("AdmobWrapper: AdFailedToLoad - " + args.Message);
	}

	
	public IEnumerator PreloadTimer ()
	{
		yield return new WaitForSeconds (preloadDelayInSeconds);
		LoadNew ();
	}
}
