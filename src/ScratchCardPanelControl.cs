/*
 * Runs a scratch card panel of six gift slots: two hold the same randomly drawn prize and four
 * hold other prizes. Each frame, Update pushes permitScratch into SCM and polls ErasePercent. At
 * 65 percent, RevealScratchCard animates the two matching slots, and GiveGift then adds coins or
 * skips to PlayerPrefs and shows the win. After the first reveal, AvailTheScratchCardAgain slides
 * in a new card with scratching locked until GiveAnotherScratch runs. After the second reveal, or
 * on No Thanks, the panel deactivates and OnDisable resets it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ScratchCardPanelControl : MonoBehaviour
{

	public static ScratchCardPanelControl Instance;

	public GameObject ScratchSurface;
	public GameObject ScratchCard;
	public GameObject GiftPanel;
	public ScratchCardManager SCM;

	public bool permitScratch = false;
	public bool Initiated = false;
	public bool scratchCardRevealed = false;
	public float progress = 0;
	public int prizeIndex = 0;
	/// <summary>
	/// These are the ScratchCard child indices of the two winning slots: firstPlace is in 0..2 and
	/// secondPlace is in 3..5.
	/// </summary>
	int firstPlace = 0;
	int secondPlace = 0;

	public Image Coin;
	public GameObject GiftGivingPanel;
	public GameObject CoinPanel;
	public GameObject SkipPanel;
	public GameObject Panel;

	public Button ScratchAgainButton;
	public Button NothanksButton;

	/// <summary>
	/// Both tables share one index. Indices 1, 4 and 7 are skip prizes worth 1, 2 and 3 skips, and
	/// the other indices give coins. GiveGift and AssignPrize repeat this same index test.
	/// </summary>
	int[] prizeMoney = new int[] { 100, 0, 150, 200, 0, 250, 300, 0 };
	int[] prizeSkip = new int[] { 0, 1, 0, 0, 2, 0, 0, 3 };
	
	/// <summary>
	/// Counts reveals since the panel was enabled. GiveGift offers another card only while this is
	/// below 2, and OnDisable zeroes it.
	/// </summary>
	public int numberOfScratched = 0;

	// Use this for initialization
	void OnEnable()
	{
		// Instance is reassigned on every enable. The six slots are built once, and later openings
		// only draw a new card.
		Instance = this;
		if (!Initiated)
		{
			Initiated = true;
			InitiateScratchCard();
		}
		else
		{
			this.permitScratch = true;
			resetScratchCard();
		}

	}

	void OnDisable()
    {
		// Restores the first-card state for the next opening: No Thanks at scale 0, Scratch Again
		// hidden, scratching allowed and a new prize drawn.
		numberOfScratched = 0;
		NothanksButton.transform.localScale = Vector3.zero;
		ScratchAgainButton.gameObject.SetActive(false);
		this.permitScratch = true;
		resetScratchCard();
		if (GameManager.Instance.levelCompletePanelNotActive == false)
		{
		}
	}

	// Update is called once per frame
	void Update()
	{
		progress = SCM.ErasePercent;
		// scratchCardRevealed makes the reveal fire once per card; resetScratchCard clears it.
		if (progress >= 65 && scratchCardRevealed == false)
		{
			scratchCardRevealed = true;
			RevealScratchCard();
		}
		SCM.PermitScratch = permitScratch;

		// The skip count label is refreshed from PlayerPrefs every frame.
		SkipPanel.GetComponent<Text>().text = PlayerPrefs.GetInt("Skip").ToString();
	}


	public void OnScratchAgainButtonPressed()
	{
		if (AudioManager.Instance)
		{
			AudioManager.Instance.PlayButtonSFX();
		}

		// When no rewarded video is available, a connection dialog is shown and no extra scratch
		// is granted.
		if (Singleton<AdController>.Instance.RewardedVideoAvailable)
		{
			Singleton<AdController>.Instance.RewardType = "ScratchAgain";
			Singleton<AdController>.Instance.ShowRewardedVideo();
		}
		else
		{
			GameCanvasControl.Instance.Show_iOS_Native_Dialouge("No Internet", "We're having trouble connecting to the internet. Please try again later.", "Ok", false);
		}
	}

	public void GiveAnotherScratch()
	{
		// Kills the delayed No Thanks scale-in by its id, so it cannot pop back in after being
		// hidden here.
		DOTween.Kill("NoThanksAnim");
		ScratchAgainButton.gameObject.SetActive(false);
		NothanksButton.transform.DOScale(0, 0.25f).SetEase(Ease.InBack);
		permitScratch = true;
	}

	public void OnNoThanksButtonPressed()
	{
		AnimateButtonAndDecide(NothanksButton, "NoThanks");
		return;
	}


	public void AnimateButtonAndDecide(Button GivenButton, string action)
	{
		// Taps are ignored while the button is still animating, so repeated taps cannot queue the
		// action twice.
		if (DOTween.IsTweening(GivenButton.transform))
		{
			return;
		}
		if (AudioManager.Instance)
		{
			AudioManager.Instance.PlayButtonSFX();
		}
		float InitialScale = GivenButton.transform.localScale.x;
		// The press effect shrinks the button to 90 percent in 0.1 s and restores it in 0.1 s. A
		// zero-length tween with a 0.1 s delay then only waits before acting. SetUpdate(true)
		// keeps these tweens running while Time.timeScale is 0.
		GivenButton.transform.DOScale(0.9f * InitialScale, 0.1f).SetUpdate(true).OnComplete(() => {
			GivenButton.transform.DOScale(InitialScale, 0.1f).SetUpdate(true).OnComplete(() => {
				GivenButton.transform.DOScale(InitialScale, 0).SetDelay(0.1f).SetUpdate(true).OnComplete(() =>
				{
					switch (action)
					{
						case "NoThanks":
							// Deactivating the panel runs OnDisable, which resets the card.
							this.gameObject.SetActive(false);
							break;
						default:
							break;
					}
				});
			});
		});
		return;
	}

	public void RevealScratchCard()
	{
		// The count is raised here at reveal time, so GiveGift sees 1 after the first card and 2
		// after the second.
		numberOfScratched++;

		ScratchSurface.SetActive(false);

		GameObject firstGift = ScratchCard.transform.GetChild(firstPlace).gameObject;
		GameObject secondGift = ScratchCard.transform.GetChild(secondPlace).gameObject;

		Sequence jellyEffect = DOTween.Sequence();
		jellyEffect.Append(firstGift.transform.DORotate(new Vector3(0, 0, 10), 0.15f));
		jellyEffect.Append(firstGift.transform.DORotate(new Vector3(0, 0, -10), 0.15f));
		jellyEffect.Append(firstGift.transform.DORotate(new Vector3(0, 0, 10), 0.15f));
		jellyEffect.Append(firstGift.transform.DORotate(new Vector3(0, 0, -10), 0.15f));
		jellyEffect.Append(firstGift.transform.DORotate(new Vector3(0, 0, 0), 0.15f));

		Sequence jellyScaleEffect = DOTween.Sequence();
		// Each winning slot gets a pulse: a 0.25 s wait, growth to 1.1 in 0.25 s, then a 1 s
		// settle. The five-step ±10 degree wobble (0.75 s) is joined to the settle step.
		jellyScaleEffect.PrependInterval(0.25f);
		jellyScaleEffect.Append(firstGift.transform.DOScale(1.1f * new Vector3(1, 1, 1), 0.25f));
		jellyScaleEffect.Append(firstGift.transform.DOScale(new Vector3(1, 1, 1), 1f));
		jellyScaleEffect.Join(jellyEffect);

		jellyEffect = DOTween.Sequence();
		jellyEffect.Append(secondGift.transform.DORotate(new Vector3(0, 0, 10), 0.15f));
		jellyEffect.Append(secondGift.transform.DORotate(new Vector3(0, 0, -10), 0.15f));
		jellyEffect.Append(secondGift.transform.DORotate(new Vector3(0, 0, 10), 0.15f));
		jellyEffect.Append(secondGift.transform.DORotate(new Vector3(0, 0, -10), 0.15f));
		jellyEffect.Append(secondGift.transform.DORotate(new Vector3(0, 0, 0), 0.15f));

		jellyScaleEffect = DOTween.Sequence();
		jellyScaleEffect.PrependInterval(0.25f);
		jellyScaleEffect.Append(secondGift.transform.DOScale(1.1f * new Vector3(1, 1, 1), 0.25f));
		jellyScaleEffect.Append(secondGift.transform.DOScale(new Vector3(1, 1, 1), 1f));
		jellyScaleEffect.Join(jellyEffect);

		// Only the second slot's sequence calls GiveGift. Both sequences share timings, so the
		// gift appears as both end, about 1.5 s after the reveal.
		jellyScaleEffect.OnComplete(() =>
		{
			GiveGift();
		});
	}

	public void GiveGift()
	{
		// Example: prizeIndex 3 adds 200 coins, shows "+200" with the coin icon (child 1) and
		// holds for 1.5 s.
		if (prizeIndex != 1 && prizeIndex != 4 && prizeIndex != 7)
		{
			PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + prizeMoney[prizeIndex]);

			UpdateCoinButtons();

			GiftGivingPanel.transform.GetChild(0).GetComponent<Text>().text = "+" + prizeMoney[prizeIndex].ToString();
			GiftGivingPanel.transform.GetChild(1).gameObject.SetActive(true);
			GiftGivingPanel.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack)
				.OnComplete(() =>
				{
					GiftGivingPanel.transform.DOScale(0, 0.25f).SetEase(Ease.InBack).SetDelay(1.5f)
					.OnComplete(() =>
					{
						// After the first reveal another card is offered. After the second, a 0.5
						// s scale tween to 1 runs before the panel deactivates.
						if (numberOfScratched < 2)
						{
							AvailTheScratchCardAgain();
						}
						else
						{
							gameObject.transform.DOScale(1, 0.5f).OnComplete(() => {
								gameObject.SetActive(false);
							});
						}
					});
					// Starts the flying coins once the gift panel has popped in; this call also
					// plays the prize sound for coin prizes.
					CoinShowAnimation();
				});
			GiftGivingPanel.SetActive(true);
		}
		else
		{
			// Example: prizeIndex 4 adds 2 to Skip and shows "+2 SKIP". This branch holds only 0.5
			// s and plays the prize sound itself, because no coin animation runs.
			PlayerPrefs.SetInt("Skip", PlayerPrefs.GetInt("Skip") + prizeSkip[prizeIndex]);
			GiftGivingPanel.transform.GetChild(0).GetComponent<Text>().text = "+" + prizeSkip[prizeIndex].ToString() + " SKIP";
			GiftGivingPanel.transform.GetChild(1).gameObject.SetActive(false);
			GiftGivingPanel.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack)
				.OnComplete(() =>
				{
					GiftGivingPanel.transform.DOScale(0, 0.25f).SetEase(Ease.InBack).SetDelay(0.5f)
					.OnComplete(() =>
					{
						if (numberOfScratched < 2)
						{
							AvailTheScratchCardAgain();
						}
						else
						{
							gameObject.transform.DOScale(1, 0.5f).OnComplete(() => {
								gameObject.SetActive(false);
							});
						}
					});
					if (AudioManager.Instance)
					{
						AudioManager.Instance.playSFX("SpinWheelPrize", 1);
						if (AudioManager.Instance.vibrationOn)
						{
							iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
						}
					}
				});
			GiftGivingPanel.SetActive(true);
		}
	}

	public void AvailTheScratchCardAgain()
	{
		// Slides the panel off the left edge, draws a new card while it is hidden and locks
		// scratching until GiveAnotherScratch. The panel then jumps past the right edge and slides
		// back to the centre, and No Thanks scales in after 0.5 s under the id that
		// GiveAnotherScratch kills.
		Panel.transform.DOMoveX(-Screen.width, 0.5f).SetEase(Ease.InBack).OnComplete(() => {
			resetScratchCard();
			permitScratch = false;
			ScratchAgainButton.gameObject.SetActive(true);
			Panel.transform.DOMoveX(1.5f * Screen.width, 0);
			resetScratchCard();
			Panel.transform.DOMoveX(Screen.width / 2, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
				NothanksButton.transform.DOScale(0.9f, 0.25f).SetDelay(0.5f).SetId("NoThanksAnim");
			});
		});
	}

	public void resetScratchCard()
	{
		// Clears the erased area, re-arms the one-time reveal in Update and draws a new prize.
		SCM.ResetScratchCard();
		scratchCardRevealed = false;
		AssignPrize();
	}

	public void InitiateScratchCard()
	{
		// AssignPrize addresses ScratchCard children 0 to 5 by index. Within each slot it uses
		// child 0 for the text, child 1 for the coin icon and child 2 for the skip icon.
		for (int i = 0; i < 6; i++)
		{
			GameObject gift = Instantiate(GiftPanel);
			gift.transform.SetParent(this.ScratchCard.transform);
			gift.transform.localScale = Vector3.one;
			gift.SetActive(true);
		}
		AssignPrize();
		permitScratch = true;
	}

	public void AssignPrize()
	{
		ScratchSurface.SetActive(true);
		prizeIndex = 0;
		firstPlace = 0;
		secondPlace = 0;
		// Random.Range(1, 21) yields 1..20, so indices 0..7 get weights out of 20 of 2, 1, 3, 4,
		// 4, 3, 2, 1. Example: selector 12 falls in 11..14, which gives prizeIndex 4, a 2-skip
		// prize.
		int selector = UnityEngine.Random.Range(1, 21);
		if (selector >= 1 && selector <= 2)
		{
			prizeIndex = 0;
		}
		else if (selector == 3)
		{
			prizeIndex = 1;
		}
		else if (selector >= 4 && selector <= 6)
		{
			prizeIndex = 2;
		}
		else if (selector >= 7 && selector <= 10)
		{
			prizeIndex = 3;
		}
		else if (selector >= 11 && selector <= 14)
		{
			prizeIndex = 4;
		}
		else if (selector >= 15 && selector <= 17)
		{
			prizeIndex = 5;
		}
		else if (selector >= 18 && selector <= 19)
		{
			prizeIndex = 6;
		}
		else if (selector == 20)
		{
			prizeIndex = 7;
		}

		int[] slotFilled = new int[6];
		// One winning slot comes from 0..2 and one from 3..5, so the two never coincide.
		// slotFilled marks them so the fill loop below skips them.
		firstPlace = UnityEngine.Random.Range(0, 3);
		secondPlace = UnityEngine.Random.Range(3, 6);
		slotFilled[firstPlace] = 1;
		slotFilled[secondPlace] = 1;

		if (prizeIndex != 1 && prizeIndex != 4 && prizeIndex != 7)
		{
			ScratchCard.transform.GetChild(firstPlace).GetChild(0).GetComponent<Text>().text = prizeMoney[prizeIndex].ToString();
			ScratchCard.transform.GetChild(firstPlace).GetChild(1).gameObject.SetActive(true);
			ScratchCard.transform.GetChild(firstPlace).GetChild(2).gameObject.SetActive(false);

			ScratchCard.transform.GetChild(secondPlace).GetChild(0).GetComponent<Text>().text = prizeMoney[prizeIndex].ToString();
			ScratchCard.transform.GetChild(secondPlace).GetChild(1).gameObject.SetActive(true);
			ScratchCard.transform.GetChild(secondPlace).GetChild(2).gameObject.SetActive(false);
		}
		else
		{
			ScratchCard.transform.GetChild(firstPlace).GetChild(0).GetComponent<Text>().text = prizeSkip[prizeIndex].ToString();
			ScratchCard.transform.GetChild(firstPlace).GetChild(1).gameObject.SetActive(false);
			ScratchCard.transform.GetChild(firstPlace).GetChild(2).gameObject.SetActive(true);

			ScratchCard.transform.GetChild(secondPlace).GetChild(0).GetComponent<Text>().text = prizeSkip[prizeIndex].ToString();
			ScratchCard.transform.GetChild(secondPlace).GetChild(1).gameObject.SetActive(false);
			ScratchCard.transform.GetChild(secondPlace).GetChild(2).gameObject.SetActive(true);
		}

		// The seven indices other than the prize are shuffled, each position swapping with a
		// random one at or after it. The first four fill the remaining slots, so the winning prize
		// is the only one shown twice.
		List<int> remaining = new List<int>();
		for (int i = 0; i < 8; i++)
		{
			if (i != prizeIndex)
			{
				remaining.Add(i);
			}
		}

		for (int i = 0; i < remaining.Count; i++)
		{
			var temp = remaining[i];
			var rand = UnityEngine.Random.Range(i, remaining.Count);
			remaining[i] = remaining[rand];
			remaining[rand] = temp;
		}

		// j counts the non-winning slots filled and reaches 4, within the seven shuffled entries.
		// Example: winners at 1 and 4 leave slots 0, 2, 3 and 5 to take remaining[0..3].
		int j = 0;
		for (int i = 0; i < slotFilled.Length; i++)
		{
			if (slotFilled[i] != 1)
			{
				slotFilled[i] = 1;
				if (remaining[j] != 1 && remaining[j] != 4 && remaining[j] != 7)
				{
					ScratchCard.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = prizeMoney[remaining[j]].ToString();
					ScratchCard.transform.GetChild(i).GetChild(1).gameObject.SetActive(true);
					ScratchCard.transform.GetChild(i).GetChild(2).gameObject.SetActive(false);
				}
				else
				{
					ScratchCard.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = prizeSkip[remaining[j]].ToString();
					ScratchCard.transform.GetChild(i).GetChild(1).gameObject.SetActive(false);
					ScratchCard.transform.GetChild(i).GetChild(2).gameObject.SetActive(true);
				}
				j++;
			}
		}
	}

	public void UpdateCoinButtons()
	{
		// Refreshes the coin display on each of these panels that currently has an instance.
		if (StorePanelControl.Instance)
		{
			StorePanelControl.Instance.CoinButton.GetComponent<ShowCoin>().ShowImmediate();
		}
		if (HomePanelControl.Instance)
		{
			HomePanelControl.Instance.CoinButtton.GetComponent<ShowCoin>().ShowImmediate();
		}
		if (LevelCompletePanelControl.Instance)
		{
			LevelCompletePanelControl.Instance.CoinButton.GetComponent<ShowCoin>().ShowImmediate();
		}
	}

	public void CoinShowAnimation()
	{
		if (AudioManager.Instance)
		{
			AudioManager.Instance.playSFX("SpinWheelPrize", 1);
			if (AudioManager.Instance.vibrationOn)
			{
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
			}
		}
		// Per-coin hold times stagger the six coins so they reach CoinPanel one after another.
		float[] timeInterval = { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f };

		for (int i = 0; i < 6; i++)
		{
			Image newCoin = Instantiate(Coin);
			newCoin.transform.SetParent(transform);
			newCoin.transform.position = GiftGivingPanel.transform.position;

			// Each coin heads for a random point within 100 units of the gift panel on each axis.
			Vector3 randomCoinSpawnPos = GiftGivingPanel.transform.position + new Vector3(Random.Range(-100f, 100f), Random.Range(-100f, 100f), 0);


			Sequence jellyEffect = DOTween.Sequence();
			jellyEffect.PrependInterval(0);
			// Each coin appears at scale 1 at once and moves to its spread point in 0.25 s. A move
			// to that same point then only waits timeInterval[i], and the coin flies to
			// CoinPanel's first child in 0.5 s.
			jellyEffect.Append(newCoin.transform.DOScale(1, 0));
			jellyEffect.Append(newCoin.transform.DOMove(randomCoinSpawnPos, 0.25f));
			jellyEffect.Append(newCoin.transform.DOMove(randomCoinSpawnPos, timeInterval[i]));
			jellyEffect.Append(newCoin.transform.DOMove(CoinPanel.transform.GetChild(0).position, 0.5f)
			.OnComplete(() =>
			   {
				   // The counter bump and the coin sound happen only while this panel is active,
				   // since StartCoroutine fails on an inactive object. The coin is destroyed
				   // either way.
				   if (gameObject.activeSelf)
				   {
					   StartCoroutine(CoinPanel.GetComponent<ShowCoin>().IncreaseCoinToShow(0.2f));
				   }
				   if (AudioManager.Instance && gameObject.activeSelf)
				   {
					   AudioManager.Instance.playSFX("Coin", 1f);
				   }
				   Destroy(newCoin.gameObject);
			   }));
			newCoin.gameObject.SetActive(true);
		}

	}
}
