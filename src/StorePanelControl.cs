/*
 * Store panel that sets the static Instance to itself whenever it is enabled; UpdateCoinButtons
 * makes the store, home and level-complete coin counters reread the saved coins at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store of themes and glass colours, with its own coin counter.
/// </summary>
public class StorePanelControl : MonoBehaviour
{
    public static StorePanelControl Instance;
    public Button CoinButton;

    void OnEnable()
    {
        Instance = this;
    }

    public void UpdateCoinButtons()
    {
        // Each panel is reached through its static Instance, and one that is null or destroyed is
        // skipped.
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
}
