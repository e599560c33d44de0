/*
 * In Awake, starts the Facebook SDK if needed and then logs an app activation, either at once or
 * from the init callback.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : Singleton<FacebookManager>
{
	[HideInInspector]
	public bool FBActivated;

	 
	void Awake ()
	{
		if (FB.IsInitialized) {
			FB.ActivateApp ();
		} else {
			FB.Init (delegate {
				FB.ActivateApp ();
			});
		}
	}
}
