/*
 * Checks Firebase dependencies one second after Start. When they are available, it raises
 * OnFirebaseInitialized, which the RemoteConfig component on the same object uses to begin
 * fetching. RemoteConfig later calls OnFirebaseRemoteConfigServiceReadyStatus to raise the second
 * event. The RemoteConfig component is exposed through a static field set in Start.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using Firebase;
using Firebase.Extensions;

[RequireComponent (typeof(RemoteConfig))]
public class FirebaseController : Singleton<FirebaseController>
{
	/// <summary>
	/// Stays UnavailableOther until the dependency check completes.
	/// </summary>
	DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
	public static event Action OnFirebaseInitialized;
	public static event Action OnFirebaseRemoteConfigServiceReady;

	[HideInInspector]
	public bool isFirebaseInitialized = false;

	public static RemoteConfig remoteConfig;

	  void Start ()
	{
		remoteConfig = GetComponent<RemoteConfig> ();

		Invoke ("InitializeFirebase", 1f);
	}

	  void InitializeFirebase ()
	{

		// The continuation runs on Unity's main thread, so subscribers can use Unity objects.
		FirebaseApp.CheckAndFixDependenciesAsync ().ContinueWithOnMainThread ((Task<DependencyStatus> task) => {
			dependencyStatus = task.Result;
			if (dependencyStatus == DependencyStatus.Available) {

				// Subscribers run before isFirebaseInitialized is set, so they still read false
				// during the event.
				if (OnFirebaseInitialized != null)
					OnFirebaseInitialized ();
				
				isFirebaseInitialized = true;


			} else {
				Debug.LogError (
					"Could not resolve all Firebase dependencies: " + dependencyStatus);
			}
		});
	}

	public void OnFirebaseRemoteConfigServiceReadyStatus()
	{
		if (OnFirebaseRemoteConfigServiceReady != null)
			OnFirebaseRemoteConfigServiceReady ();
	}



}
