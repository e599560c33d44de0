/*
 * While the left button is held, spawns a copy of the mask prefab at the pointer each frame,
 * parented to this object at three times unit scale, and records whether the pointer lies inside
 * this object's collider bounds.
 */
using UnityEngine;

public class ScratchTheCard : MonoBehaviour
{   
    public GameObject mask;
    bool isPressed;
    public Collider2D coll;
    public bool OverTheCard;
    private void OnEnable()
    {
       coll = GetComponent<Collider2D>();
    }
    void Start()
    {
        
    }
           

    // Update is called once per frame
    void Update()
    {   
     
        Vector3 pointerPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // isPressed is read before it is updated below, so stamping begins the frame after the
        // press and still happens in the frame of release.
        if(isPressed)
        {

        GameObject maskObject = Instantiate(mask);
        // The copy keeps the prefab's own z instead of the z that comes from the camera
        // conversion.
        maskObject.transform.position = new Vector3(pointerPosition.x,pointerPosition.y,mask.transform.position.z);
        maskObject.transform.SetParent(transform);
        maskObject.transform.localScale = 3*Vector3.one;   
 
        }
        // The containment test uses the pointer's x and y with z set to 0.
        if(coll.bounds.Contains((Vector2)pointerPosition))
        {
            OverTheCard = true;

        }
        else
        {
            OverTheCard = false;
        }
        if(Input.GetMouseButton(0))
        {
            isPressed =true;
        }
        else if(Input.GetMouseButtonUp(0)) {
            isPressed = false;
            
        }
        


        
    }
}
