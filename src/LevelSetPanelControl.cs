using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSetPanelControl : MonoBehaviour {

    public static LevelSetPanelControl Instance;

    /// <summary>
    /// Indexed by LevelSetButtonControl.Index, one screenshot per level set.
    /// </summary>
    public Sprite[] LevelSS = new Sprite[30];

    private void Awake()
    {
        // The last instance to wake up replaces any earlier one, and nothing clears it when
        // destroyed.
        Instance = this;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


}
