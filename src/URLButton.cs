/*
 * Makes a button open a URL taken from its first child's Text, with surrounding whitespace
 * trimmed. Clicks do nothing when there is no child or the first child has no Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class URLButton : MonoBehaviour
{
	private Button thisButton;

	private void Awake ()
	{
		thisButton = GetComponent<Button> ();
		this.thisButton.onClick.AddListener (delegate {

			if (thisButton.transform.childCount > 0) {
				if (thisButton.transform.GetChild (0).GetComponent<Text> () != null) {
					Application.OpenURL (thisButton.transform.GetChild (0).GetComponent<Text> ().text.Trim ());
				}
			}

		});
	}
}
