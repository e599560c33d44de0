using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A coin counter: shows the saved "Coin" at once, or counts up to it as coins fly in.
/// </summary>
public class ShowCoin : MonoBehaviour
{
    public Text CoinText;
    int shownCoin;

    void OnEnable()
    {
        ShowImmediate();
    }

    public void ShowImmediate()
    {
        shownCoin = PlayerPrefs.GetInt("Coin");
        CoinText.text = shownCoin.ToString();
    }

    public IEnumerator IncreaseCoinToShow(float seconds)
    {
        int from = shownCoin;
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            shownCoin = (int)Mathf.Lerp(from, PlayerPrefs.GetInt("Coin"), t / seconds);
            CoinText.text = shownCoin.ToString();
            yield return null;
        }
        ShowImmediate();
    }
}
