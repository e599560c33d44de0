/*
 * Plays the game's background music and one-shot effects through one instance that persists across
 * scene loads. Three sources split the work: ASMusic loops the background track, ASSFX plays
 * effects and is muted to silence them, and ASSC carries the scratch card sound. The stored
 * PlayerPrefs values "Music", "Sound" and "Vibration" use 0 for on, and OnEnable applies them.
 * Other classes reach the player through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;

	public bool vibrationOn = false;
	public AudioSource ASMusic;
	public AudioSource ASSFX;
	public AudioSource ASSC;
	public AudioClip BGMusic;
	public AudioClip ButtonSFX;
	public AudioClip starSFX;
	public AudioClip BadgeSFX;
	public AudioClip ConfettiSFX;
	public AudioClip BallPlatfromSFX;
	public AudioClip BallBallSFX;
	public AudioClip CoinGrabSFX;
	public AudioClip spinWheelSpin;
	public AudioClip spinWheelPrize;
	public AudioClip ropeBreakSFX;
	public AudioClip SpringSFX;
	public AudioClip[] BallHitGlassSFX;
	public AudioClip[] GlassBreakSFX;
	private static Dictionary<string, int> rw;

	void Awake()
	{
		// The first instance becomes Instance, and any later copy destroys its own object.
		if (AudioManager.Instance == null)
		{
			AudioManager.Instance = this;
		}
		else if (AudioManager.Instance != this)
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

	public void TurnOffMusic(bool offOn)
	{
		// Here true means on and plays the music source, while false pauses it; TurnOffSound
		// follows the same convention for muting.
		if (offOn)
		{
			ASMusic.Play();
		}
		else
		{
			ASMusic.Pause();
		}
	}

	public void TurnOffSound(bool offOn)
	{
		if (offOn)
		{
			ASSFX.mute = false;
		}
		else
		{
			ASSFX.mute = true;
		}
	}


	void OnEnable()
	{
		ASMusic.clip = BGMusic;
		ASMusic.loop = true;
		// A stored 0 means on, and GetInt returns 0 for a key that was never set, so a fresh
		// install starts with music, sound and vibration on.
		if (PlayerPrefs.GetInt("Music") == 0)
		{
			ASMusic.Play();
		}
		if (PlayerPrefs.GetInt("Sound") == 0)
		{
			ASSFX.mute = false;
		}
		else
		{
			ASSFX.mute = true;
		}

		if (PlayerPrefs.GetInt("Vibration") == 0)
		{
			vibrationOn = true;
		}
		else
		{
			vibrationOn = false;
		}
	}


	public void PlayButtonSFX(bool soundButton = false)
	{
		// With soundButton set, the one-shot volume comes from the stored Sound value: 0 plays it
		// at volume 0, while 1 plays it at full volume and unmutes ASSFX. Other calls play only
		// while ASSFX is unmuted.
		if (soundButton)
		{
			if (PlayerPrefs.GetInt("Sound") == 0)
			{
				ASSFX.PlayOneShot(ButtonSFX, 0);
			}
			else if (PlayerPrefs.GetInt("Sound") == 1)
			{
				ASSFX.PlayOneShot(ButtonSFX, 1);
				ASSFX.mute = false;
			}
		}
		else
		{
			if (!ASSFX.mute)
			{
				ASSFX.PlayOneShot(ButtonSFX);
			}
		}
	}


	public void playScratchCardSound(bool playOrPause)
	{
		// Plays only when sound is on and playOrPause is true; every other case mutes ASSC without
		// stopping it.
		if (PlayerPrefs.GetInt("Sound") == 0 && playOrPause)
		{
			ASSC.Play();
			ASSC.mute = false;
		}
		else
		{
			ASSC.mute = true;
		}
	}

	public void playSFX(string SFXName, float volume = 1f)
	{
		// Effects are dropped while ASSFX is muted, and an unknown name plays nothing.
		if (!ASSFX.mute)
		{
			switch (SFXName)
			{
				case "starSFX":
					ASSFX.PlayOneShot(starSFX, volume);
					break;

				case "BadgeSFX":
					ASSFX.PlayOneShot(BadgeSFX, volume);
					break;

				case "ConfettiSFX":
					ASSFX.PlayOneShot(ConfettiSFX, volume);
					break;
				case "BallPlatfromSFX":
					ASSFX.PlayOneShot(BallPlatfromSFX, volume);
					break;

				case "BallBallSFX":
					ASSFX.PlayOneShot(BallBallSFX, volume);
					break;
				case "Coin":
					ASSFX.PlayOneShot(CoinGrabSFX, volume);
					break;

				case "BallHitGlass":
					// Random.Range with int bounds excludes the upper bound, so any index from 0
					// to Length - 1 can be picked.
					ASSFX.PlayOneShot(BallHitGlassSFX[UnityEngine.Random.Range(0, BallHitGlassSFX.Length)], volume);
					break;

				case "GlassBreak":
					ASSFX.PlayOneShot(GlassBreakSFX[UnityEngine.Random.Range(0, GlassBreakSFX.Length)], volume);
					break;
				case "SpinWheel":
					ASSFX.PlayOneShot(spinWheelSpin, volume);
					break;
				case "SpinWheelPrize":
					ASSFX.PlayOneShot(spinWheelPrize, volume);
					break;
				case "RopeBreak":
					ASSFX.PlayOneShot(ropeBreakSFX, volume);
					break;
				case "Spring":
					ASSFX.PlayOneShot(SpringSFX, volume);
					break;
				default:
					break;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
