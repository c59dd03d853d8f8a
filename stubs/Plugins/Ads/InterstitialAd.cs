// Stand-in for the mobile ads plugin: an interstitial loads at once, and Show logs it and closes it at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdClosed;
		bool loaded;

		public InterstitialAd(string _adUnitId)
		{
		}

		public void LoadAd(AdRequest _request)
		{
			loaded = true;
			if (AdLoaded != null)
				AdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			Debug.Log("Interstitial shown");
			loaded = false;
			if (AdClosed != null)
				AdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}
}
