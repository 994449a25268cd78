using System;
using UnityEngine;

namespace FenvaZo
{
	/// Manages the display of rewarded videos from a specific ad unit.
	public class RewardedVideoAd
	{
		/// Called when the rewarded video ad is successfully displayed, the bool param denotes whether or not it was completed.
		public Action<bool>	OnComplete;

		/// Called when the ad has finish loaded.
		public Action		OnAdLoaded;

		/// Called when the ad could not load.
		public Action		OnAdFailed;

		/// Whether or not the global stup for rewarded videos has been done.
		private static bool _rewardedVideoInitialized = false;

		private string	_adUnit;
		protected bool	_loaded = false;

		//////////////////////////////////////////////////////////////////////////////////////// Ad unit handling ////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		///  Create a rewarded video ad.
		/// </summary>
		/// <param name="adUnit"> The id of the ad unit for this ad. </param>
		public RewardedVideoAd(string adUnit)
		{
			// The flag is static, so the global rewarded video setup runs once for all instances.
			// Later instances skip it, even ones created after an earlier instance was destroyed.
			if (!_rewardedVideoInitialized)
			{
				Debug.Log("Initializing global rewarded videos settings ...");

				MoPubWrapper.initializeRewardedVideo();
				_rewardedVideoInitialized = true;
			}
			
			Debug.Log("Creating an rewarded video for ad unit " + adUnit);
			_adUnit = adUnit;

			MoPubWrapper.loadRewardedVideoPluginsForAdUnits(_adUnit);

			// Handlers are registered before the first fetch so that fetch's loaded or failed
			// event reaches this instance.
			RegisterEvents();

			if (DalmevanAds.AutoFetch)
				Fetch();
		}

		/// <summary>
		/// Fetch a rewarded video ad from the server, if auto-fetching is off, this will allow you to get the ad ready to be displayed.
		/// </summary>
		protected void Fetch()
		{
			Debug.Log("Fetching rewarded video for ad unit " + _adUnit);

			// Cleared on every request so the fallback in IsLoaded does not report an ad from an
			// earlier fetch.
			_loaded = false;
			MoPub.requestRewardedVideo(_adUnit, null, null, 99999, 99999, null);
		}

		/// <summary>
		/// Show the rewarded video if one is loaded.
		/// </summary>
		public void Show()
		{
			Debug.Log("Displaying rewarded video for ad unit " + _adUnit);
			MoPub.showRewardedVideo(_adUnit);
			// A shown ad is used up, so the flag drops until the next loaded event.
			_loaded = false;
		}
		
		/// <summary>
		/// Used to complete the display process, by fetching the next ad and calling our callback.
		/// </summary>
		/// <param name="complete">Whether or not the rewarded video was seen in its entirety.</param>
		private void Complete(bool complete)
		{
			// _loaded ends up false on both branches, because Fetch also clears it.
			if (DalmevanAds.AutoFetch)
				Fetch();
			else
				_loaded = false;

			if (OnComplete != null)
				OnComplete(complete);

			// DalmevanAds adds handlers with += on every show. Clearing the delegate here stops
			// one show's callbacks from firing again on the next show. It also means only the
			// first of the reward, closed or failed-to-play events that reaches Complete delivers
			// the bool, because later ones find OnComplete null.
			OnComplete = null;

			// Volume is set back to full only when an AudioController instance exists and sound is
			// not muted. Otherwise it is left as it is.
			if (SingletonMonoBehaviour<AudioController>.Instance && !SingletonMonoBehaviour<AudioController>.Instance.soundMuted)
				AudioListener.volume = 1f;
		}

		/// <summary>
		/// Returns true if an ad has been loaded and is ready to display, false otherwise.
		/// </summary>
		public bool IsLoaded()
		{
			// The native query is preferred. If it throws, the flag kept by Fetch, Show and the
			// loaded event is used instead.
			try
			{
				return MoPub.hasRewardedVideo(_adUnit);
			}
			catch (Exception)
			{
				return _loaded;
			}
		}

		/// <summary>
		/// Destroy and cleanup this ad.
		/// </summary>
		public void Destroy()
		{
			Debug.Log("Destroying rewarded video for ad unit " + _adUnit);
			// The static events hold delegates bound to this instance. Without unregistering, a
			// replaced instance would keep handling events for its ad unit.
			UnregisterEvents();

			OnComplete = null;
			OnAdLoaded = null;
			OnAdFailed = null;
		}

		//////////////////////////////////////////////////////////////////////////////////////// UNITY EVENTS ////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Register to the MoPub rewarded video events.
		/// </summary>
		private void RegisterEvents()
		{
			MoPubManager.onRewardedVideoLoadedEvent						+= OnMoPubLoadedEvent;
			MoPubManager.onRewardedVideoFailedEvent						+= OnMoPubFailedEvent;
			MoPubManager.onRewardedVideoFailedToPlayEvent				+= OnMoPubFailedToPlayEvent;
			MoPubManager.onRewardedVideoExpiredEvent					+= OnMoPubExpiredEvent;
			MoPubManager.onRewardedVideoShownEvent						+= OnMoPubShownEvent;
			MoPubManager.onRewardedVideoClickedEvent					+= OnMoPubClickedEvent;
			MoPubManager.onRewardedVideoClosedEvent						+= OnMoPubClosedEvent;
			MoPubManager.onRewardedVideoLeavingApplicationEvent			+= OnMoPubLeavingApplicationEvent;
			MoPubManager.onRewardedVideoReceivedRewardEvent				+= OnMoPubReceivedRewardEvent;
		}

		/// <summary>
		/// Unregister from the MoPub rewarded video events.
		/// </summary>
		private void UnregisterEvents()
		{
			MoPubManager.onRewardedVideoLoadedEvent						-= OnMoPubLoadedEvent;
			MoPubManager.onRewardedVideoFailedEvent						-= OnMoPubFailedEvent;
			MoPubManager.onRewardedVideoFailedToPlayEvent				-= OnMoPubFailedToPlayEvent;
			MoPubManager.onRewardedVideoExpiredEvent					-= OnMoPubExpiredEvent;
			MoPubManager.onRewardedVideoShownEvent						-= OnMoPubShownEvent;
			MoPubManager.onRewardedVideoClickedEvent					-= OnMoPubClickedEvent;
			MoPubManager.onRewardedVideoClosedEvent						-= OnMoPubClosedEvent;
			MoPubManager.onRewardedVideoLeavingApplicationEvent			-= OnMoPubLeavingApplicationEvent;
			MoPubManager.onRewardedVideoReceivedRewardEvent				-= OnMoPubReceivedRewardEvent;
		}

		//////////////////////////////////////////////////////////////////////////////////////// MOPUB EVENTS ////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Called when the ad has loaded an advertisement. The name of the ad unit will be passed with this event.
		/// </summary>
		/// <param name="adUnit">The ad unit for this ad.</param>
		private void OnMoPubLoadedEvent(string adUnit)
		{
			// The MoPubManager events are static and shared by every instance, so each handler
			// drops events for other ad units.
			if (adUnit != _adUnit)
				return;

			Debug.Log("Rewarded video ad loaded for ad unit " + _adUnit);
			_loaded = true;

			if (OnAdLoaded != null)
				OnAdLoaded();
		}

		/// <summary>
		/// Called when the ad failed to load. The ad unit and the error will be passed with this event.
		/// </summary>
		/// <param name="error">The error message.</param>
		private void OnMoPubFailedEvent(string error)
		{
			// The failure event carries only an error string, not an ad unit, so ownership is
			// decided by whether that string contains this instance's ad unit.
			if (!error.Contains(_adUnit))
				return;
			
			Debug.Log("Rewarded video ad for ad unit " + _adUnit + " failed to load.");
			
			if (DalmevanAds.AutoFetch)
			{
				// While offline, failed fetches retry once per second instead of back to back.
				// OnAdFailed is raised after the retry is scheduled.
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					Debug.Log("Network is not available, waiting 1 second before fetching another rewarded video ...");
					DalmevanSauceBehaviour.InvokeAfter(Fetch, 1f);
				}
				else
					Fetch();
			}

			if (OnAdFailed != null)
				OnAdFailed();
		}

		/// <summary>
		/// Called when the ad failed to play. The ad unit will be passed with this event.
		/// </summary>
		/// <param name="adUnit">The ad unit for this ad.</param>
		private void OnMoPubFailedToPlayEvent(string adUnit)
		{
			if (adUnit != _adUnit)
				return;
			
			Debug.Log("Rewarded video failed to play for ad unit " + _adUnit);
			Complete(false);
		}

		/// <summary>
		/// Called when the ad expired.
		/// </summary>
		/// <param name="adUnit">The ad unit for this ad.</param>
		private void OnMoPubExpiredEvent(string adUnit)
		{
			if (adUnit != _adUnit)
				return;
			
			Debug.Log("Rewarded video expired for ad unit " + _adUnit);

			// Expiry only refetches. No completion callback is raised.
			if (DalmevanAds.AutoFetch)
				Fetch();
		}

		/// <summary>
		/// Called when the ad has been shown.
		/// </summary>
		/// <param name="adUnit">The ad unit for this ad.</param>
		private void OnMoPubShownEvent(string adUnit)
		{
			if (adUnit != _adUnit)
				return;
			
			Debug.Log("Displayed rewarded video for ad unit " + _adUnit);
		}

		/// <summary>
		/// Called when the ad has been clicked on.
		/// </summary>
		/// <param name="adUnit">The ad unit for this ad.</param>
		private void OnMoPubClickedEvent(string adUnit)
		{
			if (adUnit != _adUnit)
				return;
			
			Debug.Log("Clicked on rewarded video ad for ad unit " + _adUnit);
		}

		/// <summary>
		/// Called when the user closed the ad.
		/// </summary>
		/// <param name="adUnit">The ad unit for this ad.</param>
		private void OnMoPubClosedEvent(string adUnit)
		{
			if (adUnit != _adUnit)
				return;
			
			Debug.Log("Rewarded video closed for ad unit " + _adUnit);
			// Closing reports false. Only the reward event reports true.
			Complete(false);
		}

		/// <summary>
		/// Called when the ad will leave the application.
		/// </summary>
		/// <param name="adUnit">The ad unit for this ad.</param>
		private void OnMoPubLeavingApplicationEvent(string adUnit)
		{
			if (adUnit != _adUnit)
				return;
			
			Debug.Log("Leaving application for rewarded video (ad unit : " + _adUnit + ")");
		}

		/// <summary>
		/// Called when the user receives some reward. The data associated with this reward is send along this event.
		/// </summary>
		/// <param name="data">The associated data.</param>
		private void OnMoPubReceivedRewardEvent(MoPubManager.RewardedVideoData data)
		{
			if (data.adUnitId != _adUnit)
				return;
			
			Debug.Log("Rewarded video ad complete for ad unit " + _adUnit);
			Complete(true);
		}
	}
}
