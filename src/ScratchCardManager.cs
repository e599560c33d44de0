using UnityEngine;

/// <summary>
/// Measures how much of the scratch surface is erased: a Grid x Grid grid over the card's collider
/// bounds, where a cell is erased once the held pointer (where the card stamps its masks) passes
/// over it while scratching is permitted.
/// </summary>
public class ScratchCardManager : MonoBehaviour
{
	public ScratchTheCard Card;
	public bool PermitScratch;
	public float ErasePercent;

	const int Grid = 10;
	bool[] erased = new bool[Grid * Grid];
	int erasedCount;
	bool scratching;

	void Update()
	{
		// Without permission the card stamps no masks.
		Card.enabled = PermitScratch;
		bool nowScratching = PermitScratch && Card.gameObject.activeInHierarchy && Card.OverTheCard && Input.GetMouseButton(0);
		if (nowScratching)
		{
			Bounds bounds = Card.coll.bounds;
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition) - bounds.min;
			int x = Mathf.Clamp((int)(point.x / bounds.size.x * Grid), 0, Grid - 1);
			int y = Mathf.Clamp((int)(point.y / bounds.size.y * Grid), 0, Grid - 1);
			if (!erased[y * Grid + x])
			{
				erased[y * Grid + x] = true;
				erasedCount++;
				ErasePercent = 100f * erasedCount / (Grid * Grid);
			}
		}
		if (nowScratching != scratching && AudioManager.Instance)
		{
			AudioManager.Instance.playScratchCardSound(nowScratching);
		}
		scratching = nowScratching;
	}

	public void ResetScratchCard()
	{
		foreach (Transform stamp in Card.transform)
		{
			if (stamp.gameObject != Card.mask)
				Destroy(stamp.gameObject);
		}
		erased = new bool[Grid * Grid];
		erasedCount = 0;
		ErasePercent = 0;
		scratching = false;
		if (AudioManager.Instance)
		{
			AudioManager.Instance.playScratchCardSound(false);
		}
	}
}
