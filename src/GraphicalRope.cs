/*
 * Draws a line through the child transforms in child order, rebuilding the points on enable and
 * every frame so the line follows moving children.
 */
using UnityEngine;

public class GraphicalRope : MonoBehaviour {

    LineRenderer lr;

    void OnEnable()
    {
        lr = GetComponent<LineRenderer>();
        UpdateLineRenderer();
    }

    // Use this for initialization
    void Start () {
	
	}

    // Update is called once per frame
    void Update () {
        UpdateLineRenderer();
    }

    public void UpdateLineRenderer()
    {
        // The vertex count is set first so each SetPosition index stays in range.
        lr.SetVertexCount(transform.childCount);
        int i = 0;
        foreach(Transform t in transform)
        {
            lr.SetPosition(i, t.position);
            i++;
        }
    }
}
