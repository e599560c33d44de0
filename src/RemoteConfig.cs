/*
 * Loads Firebase Remote Config once FirebaseController reports Firebase ready. It sets empty
 * defaults, fetches with a two-hour cache window, activates the result, records the fetched keys,
 * marks itself ready and tells FirebaseController to raise its ready event. The typed getters
 * return the fetched value only for a recorded key, and otherwise return the caller's default.
 * Before a successful fetch, every getter returns its default.
 */
using UnityEngine;
using System.Collections;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.RemoteConfig;
using Firebase.Extensions;

public class RemoteConfig : MonoBehaviour
{
	/// <summary>
	/// Passed to FetchAsync as the cache expiry, so values fetched less than two hours ago are
	/// reused instead of being fetched again.
	/// </summary>
	System.TimeSpan DataFetchTimeSpan = new System.TimeSpan (2, 0, 0);
	public bool isSeviceReady;

	List<string> allKeys = new List<string> ();

	void OnEnable ()
	{
		FirebaseController.OnFirebaseInitialized += OnFirebaseInitializedEvent;
	}

	void OnDisable ()
	{
		FirebaseController.OnFirebaseInitialized -= OnFirebaseInitializedEvent;
	}

	void OnFirebaseInitializedEvent ()
	{
		InitializeRemoteConfig ();
	}

	 
	private void InitializeRemoteConfig ()
	{
		Dictionary<string, object> defaults = new Dictionary<string, object>();
		Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);

		FetchDataAsync ();
		
	}

	public Task FetchDataAsync ()
	{
		Task fetchTask = FirebaseRemoteConfig.FetchAsync (DataFetchTimeSpan);
		return fetchTask.ContinueWithOnMainThread (FetchComplete);
	}

	void FetchComplete (Task fetchTask)
	{
		 

		var info = FirebaseRemoteConfig.Info;
		// Only Success activates values and signals readiness. Failure (error or throttled) and
		// Pending do nothing, so isSeviceReady stays false and no ready event is raised.
		switch (info.LastFetchStatus) {
		case LastFetchStatus.Success:
			
			FirebaseRemoteConfig.ActivateFetched ();

			FetchAllKeys ();
			isSeviceReady = true;
			FirebaseController.Instance.OnFirebaseRemoteConfigServiceReadyStatus ();

			break;
		case LastFetchStatus.Failure:
			switch (info.LastFetchFailureReason) {
			case FetchFailureReason.Error:
				
				break;
			case FetchFailureReason.Throttled:
				
				break;
			}
			break;
		case LastFetchStatus.Pending:
			 
			break;
		} 

	}

	/// <summary>
	/// Appends without clearing, so a second successful fetch adds the same keys again; Contains
	/// still gives the right answer.
	/// </summary>
	void FetchAllKeys ()
	{
		IEnumerable<string> keys = FirebaseRemoteConfig.Keys;
		foreach (string k in keys) {
			allKeys.Add (k);
		}
	} 

	public string GetString (string key, string defaultValue)
	{
		if (allKeys.Contains (key))
			return FirebaseRemoteConfig.GetValue (key).StringValue;
		else
			return defaultValue;
	}

	public long GetLong (string key, long defaultValue)
	{
		if (allKeys.Contains (key))
			return FirebaseRemoteConfig.GetValue (key).LongValue;
		else
			return defaultValue;
	}

	public bool GetBoolean (string key, bool defaultValue)
	{
		if (allKeys.Contains (key))
			return FirebaseRemoteConfig.GetValue (key).BooleanValue;
		else
			return defaultValue;
	}

	public double GetDouble (string key, double defaultValue)
	{
		if (allKeys.Contains (key))
			return FirebaseRemoteConfig.GetValue (key).DoubleValue;
		else
			return defaultValue;
	}
}
