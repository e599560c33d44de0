using UnityEngine;

public class staticHookControl : MonoBehaviour
{
	LineRenderer lr;

	public GameObject otherHook;
	// Start is called before the first frame update
	void Start()
	{
		lr = GetComponent<LineRenderer>();
	}

	// Update is called once per frame
	void Update()
	{
		RenderLine();

	}
	/// <summary>
	/// Redrawn every frame so the line follows both hooks; otherHook must be assigned.
	/// </summary>
	public void RenderLine()
	{
		lr.SetVertexCount(2);
		lr.SetPosition(0, this.transform.position);
		lr.SetPosition(1, otherHook.transform.position);
	}
}
