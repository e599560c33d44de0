/*
 * Runs a prize wheel panel. Opening it pops in the spin button; for a VIP spin it also swaps the
 * tick sprite and loops a dot-flash sequence. A press plays a short bounce, then picks a weighted
 * random prize and rotates the wheel to its segment. When the rotation ends, the prize is saved to
 * PlayerPrefs ("Coin" or "Skip"), a gift panel pops in and out, and either Spin Again and No
 * Thanks appear or, after the second spin, the panel closes. Disabling resets buttons, counters,
 * dot colours and the VIP flag for the next opening.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FortuneWheelPanelControl : MonoBehaviour {
	public static FortuneWheelPanelControl Instance;
	public Image FortuneWheel;
	public Image coinPanel;
	public Image Coin;
	public Button SpinButton;
	public Button SpinAgainButton;
	public Button NoThanksButton;
	public float previousRotation = 0.0f;
	public float totalRotation = 0.0f;
	public bool wheelSpinning;
	public bool crossedZero = false;
	public GameObject GiftPanel;
	public GameObject SkipPanel;
	/// <summary>
	/// Spins taken since the panel was enabled; a result seen with this at 2 closes the panel
	/// instead of offering another spin. Reset in OnDisable.
	/// </summary>
	public int chanceCount;
	/// <summary>
	/// Moves the 1–2 roll from segment 0 to segment 2; cleared in OnDisable, so it must be set
	/// again before each opening.
	/// </summary>
	public bool VIPSPIN;
	public GameObject CirclePanel;
	public GameObject VIPStar;
	public Color NormalDotColor;
	public Image Tick;
	public Sprite NormalTick;
    public Sprite VIPTick;

	private void OnEnable () {
		Instance = this;
		if (VIPSPIN) {
			Tick.sprite = VIPTick;
			VIPStar.SetActive (true);
			Sequence s = DOTween.Sequence ();

			foreach (Transform child in CirclePanel.transform) {
				// Each dot turns red over 0.2 s inside the sequence, and its fade back starts as a
				// separate tween on completion, so it overlaps the next dot turning red.
				s.Append (child.GetComponent<Image> ().DOColor (Color.red, .2f).OnComplete (() => {
					child.GetComponent<Image> ().DOColor (NormalDotColor, 0.2f);
				}));
			}
			s.SetLoops (-1, LoopType.Restart).SetId ("CirCleDotAnimation");
		} else {
			Tick.sprite = NormalTick;
			foreach (Transform child in CirclePanel.transform) {
				child.GetComponent<Image> ().color = NormalDotColor;
			}
			VIPStar.SetActive (false);
		}
		SpinButton.transform.DOScale (.9f, 0.25f).SetEase (Ease.OutBack);
	}
	private void OnDisable () {
		Tick.sprite = NormalTick;
		chanceCount = 0;
		transform.localScale = Vector3.one;
		// Buttons are left at zero scale so OnEnable and the spin result can pop them in with
		// DOScale.
		SpinButton.transform.localScale = Vector3.zero;
		SpinAgainButton.transform.localScale = Vector3.zero;
		NoThanksButton.transform.localScale = Vector3.zero;
		if (!GameManager.Instance.levelCompletePanelNotActive) {
		}
		DOTween.Kill ("CirCleDotAnimation");
		foreach (Transform child in CirclePanel.transform) {
			child.GetComponent<Image> ().color = NormalDotColor;
		}
		HomePanelControl.Instance.HomeButtonsLocked = false;
		VIPSPIN = false;
	}
	public void Update () {
		//Check if wheel has rotated past 51.42857 (360/7)
		if (Mathf.Abs (FortuneWheel.transform.eulerAngles.z - previousRotation) >= 51.42857f) {
			previousRotation = FortuneWheel.transform.eulerAngles.z;
			if (AudioManager.Instance) {
				AudioManager.Instance.playSFX ("SpinWheel", 1f);
				if (AudioManager.Instance.vibrationOn) {
					iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactLight);
				}
			}
		}
		SkipPanel.GetComponent<Text> ().text = PlayerPrefs.GetInt ("Skip").ToString ();

	}
	public void OnSpinButtonPressed () {
		AnimateButtonAndDecide (SpinButton, "Spin");
	}
	public void OnSpinAgainButtonPressed () {
		AnimateButtonAndDecide (SpinAgainButton, "SpinAgain");
	}
	public void OnNoThanksButtonPressed () {
		AnimateButtonAndDecide (NoThanksButton, "NoThanks");
	}
	public void GiveAnotherSpin () {
		SpinAgainButton.transform.DOScale (0.0f, .0f);
		NoThanksButton.transform.DOScale (0.0f, 0.0f);
		SpinButton.transform.DOScale (.9f, 0.25f).SetEase (Ease.OutBack);
	}

	public void AnimateButtonAndDecide (Button GivenButton, string action) {
		// Presses during this button's own animation are ignored, so a double tap cannot run the
		// action twice.
		if (DOTween.IsTweening (GivenButton.transform)) {
			return;
		}
		if (AudioManager.Instance) {
			AudioManager.Instance.PlayButtonSFX (false);
		}
		float InitialScale = GivenButton.transform.localScale.x;
		// SetUpdate(true) runs on unscaled time, so the bounce works with Time.timeScale at 0.
		// Shrink to 90% over 0.1 s, grow back over 0.1 s, then a zero-length tween with 0.1 s
		// delay acts as a pause before the action.
		GivenButton.transform.DOScale (0.9f * InitialScale, 0.1f).SetUpdate (true).OnComplete (() => {
			GivenButton.transform.DOScale (InitialScale, 0.1f).SetUpdate (true).OnComplete (() => {
				GivenButton.transform.DOScale (InitialScale, 0.0f).SetDelay (0.1f).SetUpdate (true).OnComplete (() => {
					switch (action) {
						case "Spin":
							// Counted before spinning, so the first result sees 1 and offers Spin
							// Again, the second sees 2 and closes.
							chanceCount += 1;
							SpinButton.transform.DOScale (0.0f, 0.25f).SetEase (Ease.InBack);
							SpinAgainButton.transform.DOScale (0.0f, 0.25f).SetEase (Ease.InBack);
							NoThanksButton.transform.DOScale (0.0f, 0.25f).SetEase (Ease.InBack);
							SpinFortuneWheel ();
							break;
						case "SpinAgain":
							// Without a rewarded video a connection dialog is shown and the
							// buttons stay as they are.
							if (Singleton<AdController>.Instance.RewardedVideoAvailable) {
								Singleton<AdController>.Instance.RewardType = "SpinAgain";
								Singleton<AdController>.Instance.ShowRewardedVideo ();
							} else {
								GameCanvasControl.Instance.Show_iOS_Native_Dialouge ("No Internet", "We're having trouble connecting to the internet. Please try again later.", "Ok", false);
							}
							break;
						case "NoThanks":
							gameObject.SetActive (false);
							break;
						default:
							break;
					}
				});
			});
		});
	}

	public void SpinFortuneWheel () {

		float[] angleRotations = new float[] {
			1.0f * 51.43f,
			2.0f * 51.43f,
			3.0f * 51.43f,
			4.0f * 51.43f,
			5.0f * 51.43f,
			6.0f * 51.43f,
			7.0f * 51.43f
		};
		int prizeIndex = 0;
		// Integer Range excludes its upper bound, giving 1..20, each value a 5% slice.
		int randomPercentage = UnityEngine.Random.Range (1, 21);

		// Odds per segment: 0 → 10% (moved to segment 2 on VIP), 1 → 15%, 2 → 25% (35% on VIP), 3
		// → 15%, 4 → 15%, 5 → 15%, 6 → 5%.
		if (randomPercentage >= 1 && randomPercentage <= 2) {
			if (VIPSPIN) {
				prizeIndex = 2;
			} else {
				prizeIndex = 0;
			}
		} else if (randomPercentage >= 3 && randomPercentage <= 5) {
			prizeIndex = 4;
		} else if (randomPercentage >= 6 && randomPercentage <= 8) {
			prizeIndex = 3;
		} else if (randomPercentage >= 9 && randomPercentage <= 13) {
			prizeIndex = 2;
		} else if (randomPercentage >= 14 && randomPercentage <= 16) {
			prizeIndex = 1;
		} else if (randomPercentage >= 17 && randomPercentage <= 19) {
			prizeIndex = 5;
		} else if (randomPercentage == 20) {
			prizeIndex = 6;
		}
		float VarAngle = angleRotations[prizeIndex];
		// Five full turns plus the segment angle; index 2 gives 1800 + 154.29 = 1954.29°.
		// FastBeyond360 keeps the extra turns instead of taking the shortest path.
		float spinAmount = 1800.0f + VarAngle;

		// Indexed like prizeIndex; segments 3 and 5 give 0 coins because they grant 1 and 2 skips
		// instead.
		int[] coinPrize = new int[] { 50, 200, 150, 0, 100, 0, 250 };

		FortuneWheel.transform.DORotate (new Vector3 (0, 0, spinAmount), 5f, RotateMode.FastBeyond360).SetEase (Ease.InOutCirc).OnComplete (() => {
			if (prizeIndex != 3 && prizeIndex != 5) {
				// Saved as soon as the wheel stops, before any animation runs.
				int WheelCoin = PlayerPrefs.GetInt ("Coin") + coinPrize[prizeIndex];
				PlayerPrefs.SetInt ("Coin",WheelCoin);

				UpdateCoinButtons ();

				GiftPanel.transform.GetChild (0).GetComponent<Text> ().text = "+" + coinPrize[prizeIndex].ToString ();
				GiftPanel.transform.GetChild (1).gameObject.SetActive (true);

				GiftPanel.transform.DOScale (1.0f, 0.25f).SetEase (Ease.OutBack).OnComplete (() => {
					// The gift stays up 1.5 s for coins against 0.5 s for skips, leaving time for
					// the coin burst.
					GiftPanel.transform.DOScale (0f, 0.25f).SetEase (Ease.InBack).SetDelay (1.5f).OnComplete (() => {
						if (chanceCount == 2) {
							// Scaling to 1 when already at 1 only waits 0.5 s before closing.
							gameObject.transform.DOScale (1.0f, 0.5f).OnComplete (() => {
								gameObject.SetActive (false);
							});
						} else {
							SpinAgainButton.transform.DOScale (0.9f, 0.25f).SetEase (Ease.OutBack).OnComplete (() => {
								NoThanksButton.transform.DOScale (1f, 0.25f).SetEase (Ease.OutBack);
							});
						}
					});
					CoinShowAnimation ();
				});
				GiftPanel.SetActive (true);
			} else {

				if (prizeIndex == 3) {
					PlayerPrefs.SetInt ("Skip", PlayerPrefs.GetInt ("Skip") + 1);
					GiftPanel.transform.GetChild (0).GetComponent<Text> ().text = "+1 SKIP";
					GiftPanel.transform.GetChild (1).gameObject.SetActive (false);

					GiftPanel.transform.DOScale (1.0f, 0.25f).SetEase (Ease.OutBack).OnComplete (() => {
						GiftPanel.transform.DOScale (0f, 0.25f).SetEase (Ease.InBack).SetDelay (.5f).OnComplete (() => {
							if (chanceCount == 2) {
								gameObject.transform.DOScale (1.0f, 0.5f).OnComplete (() => {
									gameObject.SetActive (false);
								});
							} else {
								SpinAgainButton.transform.DOScale (0.9f, 0.25f).SetEase (Ease.OutBack).OnComplete (() => {
									NoThanksButton.transform.DOScale (1f, 0.25f).SetEase (Ease.OutBack);
								});
							}
						});
						if (AudioManager.Instance) {
							AudioManager.Instance.playSFX ("SpinWheelPrize", 1f);
							if (AudioManager.Instance.vibrationOn) {
								iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
							}
						}
					});
					GiftPanel.SetActive (true);
				}
				if (prizeIndex == 5) {
					PlayerPrefs.SetInt ("Skip", PlayerPrefs.GetInt ("Skip") + 2);
					GiftPanel.transform.GetChild (0).GetComponent<Text> ().text = "+2 SKIP";
					GiftPanel.transform.GetChild (1).gameObject.SetActive (false);

					GiftPanel.transform.DOScale (1.0f, 0.25f).SetEase (Ease.OutBack).OnComplete (() => {
						GiftPanel.transform.DOScale (0f, 0.25f).SetEase (Ease.InBack).SetDelay (.5f).OnComplete (() => {
							if (chanceCount == 2) {
								gameObject.transform.DOScale (1.0f, 0.5f).OnComplete (() => {
									gameObject.SetActive (false);
								});
							} else {
								SpinAgainButton.transform.DOScale (0.9f, 0.25f).SetEase (Ease.OutBack).OnComplete (() => {
									NoThanksButton.transform.DOScale (1f, 0.25f).SetEase (Ease.OutBack);
								});
							}
						});
						if (AudioManager.Instance) {
							AudioManager.Instance.playSFX ("SpinWheelPrize", 1f);
							if (AudioManager.Instance.vibrationOn) {
								iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
							}
						}
					});
					GiftPanel.SetActive (true);
				}
			}
		});
	}
	/// <summary>
	/// Redraws the coin counter on each panel that currently has an instance, picking up the new
	/// PlayerPrefs value.
	/// </summary>
	public void UpdateCoinButtons () {
		if (StorePanelControl.Instance) {
			StorePanelControl.Instance.CoinButton.GetComponent<ShowCoin> ().ShowImmediate ();
		}
		if (HomePanelControl.Instance) {
			HomePanelControl.Instance.CoinButtton.GetComponent<ShowCoin> ().ShowImmediate ();
		}

		if (LevelCompletePanelControl.Instance) {
			LevelCompletePanelControl.Instance.CoinButton.GetComponent<ShowCoin> ().ShowImmediate ();
		}
	}
	public void CoinShowAnimation () {
		if (AudioManager.Instance) {

			AudioManager.Instance.playSFX ("SpinWheelPrize", 1f);
			if (AudioManager.Instance.vibrationOn) {
				iOSHapticFeedback.Instance.Trigger (iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
			}
		}
		float[] delays = new float[] {
			0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f
		};
		// Six clones, each given a longer hold from delays so they leave one after another.
		for (int i = 0; i < 6; i++) {
			Image newCoin = Instantiate (Coin);
			newCoin.transform.SetParent (transform);
			newCoin.transform.position = GiftPanel.transform.position;

			Vector3 randomLocation = GiftPanel.transform.position + new Vector3 (Random.Range (-100.0f, 100.0f), Random.Range (-100.0f, 100.0f), 0);
			Sequence MoveCoin = DOTween.Sequence ();
			MoveCoin.PrependInterval (0);

			MoveCoin.Append (newCoin.transform.DOScale (1.0f, 0.0f));
			MoveCoin.Append (newCoin.transform.DOMove (randomLocation, 0.25f)); //animate coin location
			// Moving to the point already reached is a wait of 0.1–0.6 s, which staggers the
			// flights.
			MoveCoin.Append (newCoin.transform.DOMove (randomLocation, delays[i])); //animate coin location
			MoveCoin.Append (newCoin.transform.DOMove (coinPanel.transform.GetChild (0).position, 0.5f).OnComplete (() => {
				// Counter increase and sound run only while the panel is still active; the clone
				// is destroyed either way.
				if (gameObject.activeSelf) {
					StartCoroutine (coinPanel.GetComponent<ShowCoin> ().IncreaseCoinToShow (0.2f)); //increase Coin when each coin arrives
				}
				if (AudioManager.Instance && gameObject.activeSelf) {
					AudioManager.Instance.playSFX ("Coin", 1f);
				}
				Destroy (newCoin.gameObject);
			}));

			newCoin.gameObject.SetActive (true);
		}
	}
}
