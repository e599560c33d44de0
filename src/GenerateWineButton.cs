/*
 * Fills a store grid with one wine-color button per color the ThemeManager reports, building them
 * once on first enable, and can refresh every child button on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenerateWineButton : MonoBehaviour {

    public Button WineButton;
    bool buttonCreated; //To make sure button is created once

	// Use this for initialization
	void OnEnable () {
        //Scroll to top
        transform.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

        if(!buttonCreated)
        {
            buttonCreated = true;
            for (int i = 0; i < ThemeManager.Instance.numberOfWineColor; i++)
            {
                Button button = Instantiate(WineButton);
                button.GetComponent<WineColorButtonControl>().wineColorNumber = i;
                // The last index is flagged VIP; with 5 colors, index 4 gets VIPGlass.
                if (i == ThemeManager.Instance.numberOfWineColor - 1)
                {
                    button.GetComponent<WineColorButtonControl>().VIPGlass = true;
                }
                button.transform.SetParent(transform);
                // Reset after parenting, since SetParent keeps world scale by default and can
                // leave the button scaled to the canvas.
                button.transform.localScale = Vector3.one;
                button.gameObject.SetActive(true);
            }
        }        
    }

    public void UpdateWineButtons()
    {
        foreach (Transform t in transform)
        {
            // Assumes every child carries WineColorButtonControl.
            t.GetComponent<WineColorButtonControl>().UpdateWineButton();
        }
    }
}
