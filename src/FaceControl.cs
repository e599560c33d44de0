/*
 * When enabled, shows LevelControl's chosen face sprite if face glasses are on, then sizes the
 * RectTransform to that sprite's rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class FaceControl : MonoBehaviour {

    public Sprite[] faceVariation = new Sprite[3];

    void OnEnable()
    {
        if (LevelControl.Instance.FaceGlassActivated == true)
            GetComponent<Image>().sprite = faceVariation[LevelControl.Instance.FaceType];
        GetComponent<RectTransform>().sizeDelta = GetComponent<Image>().sprite.rect.size;
    }

}
