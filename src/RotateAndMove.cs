/*
 * Turns touch drags into rotation of this object's Rigidbody2D and sideways motion of its
 * transform. Update checks the shared touch and drop flags each frame; while both hold, it sets
 * _isRotating and stores the pointer as the reference point. FixedUpdate then takes the pointer's
 * offset from that reference. It rotates the body by the larger axis of the offset, clamped to an
 * angle window fixed in Start, and slides the transform along x within either a window around its
 * start or the camera's visible width. Pausing the application clears _isRotating.
 */
using UnityEngine;

public class RotateAndMove : MonoBehaviour
{
    public bool CanRotate;
    public bool CanMove;
    public bool BoundedMove;
    [SerializeField] private Vector3 _mouseReference;
    [SerializeField] private Vector3 _mouseOffset;
    [SerializeField] private bool _isRotating;
    public float sensitivity = 0.25f;
    public float moveSensitivity = 1.5f;
    public float previousRotation;
    public float initialRotation;
    public float initialPosition;
    public float MinAngle;
    public float MaxAngle;
    public float MinDistance;
    public float MaxDistance;
    // Start is called before the first frame update
    private Vector3 _rotation;
    void Start()
    {
        // The body's starting rotation turns the Inspector values of MinAngle and MaxAngle, which
        // are offsets, into absolute limits; e.g. a rotation of 30 with MinAngle -45 and MaxAngle
        // 45 gives a window of -15 to 75.
        previousRotation = GetComponent<Rigidbody2D>().rotation;
        // Only x is kept because movement happens along x alone, and MinDistance and MaxDistance
        // are measured from this value.
        initialPosition = transform.position.x;
        MinAngle = MinAngle + previousRotation;
        MaxAngle = MaxAngle + previousRotation;



    }

    // Update is called once per frame
    void Update()
    {
        if(GameCanvasControl.Instance.TouchDetected && GameManager.Instance.permitDrop)
        {
            _isRotating = true;
            // While the touch is held the reference is refreshed every frame, so FixedUpdate
            // measures only the drag made since the latest Update or FixedUpdate.
            _mouseReference = Input.mousePosition;

        }
        else
        {
            _isRotating = false;
        }


    }
    void FixedUpdate()
    {
        if (_isRotating)
        {
            // offset
            Vector3 mousePos = Input.mousePosition;
            _mouseOffset = (mousePos - _mouseReference);

            // The offset is zero when the pointer has not moved, and then nothing is rotated or
            // moved.
            if (Mathf.Abs(_mouseOffset.magnitude)>0)
            {
                // apply rotation
                if (CanRotate)
                {
                    // Only the dominant axis drives rotation, with its sign flipped; e.g. an
                    // offset of (8, -3) with sensitivity 0.25 gives -2 degrees.
                    if (Mathf.Abs(_mouseOffset.x) > Mathf.Abs(_mouseOffset.y))
                    {
                        _rotation.z = -(_mouseOffset.x) * sensitivity;
                    }
                    else
                    {
                        _rotation.z = -(_mouseOffset.y) * sensitivity;

                    }
                    // rotate
                    previousRotation = previousRotation + _rotation.z;
                    // previousRotation accumulates each step and is clamped before MoveRotation,
                    // so the body never leaves the window set in Start.
                    if (previousRotation <= MinAngle)
                    {
                        previousRotation = MinAngle;
                    }
                    else if (previousRotation >= MaxAngle)
                    {
                        previousRotation = MaxAngle;
                    }
                    GetComponent<Rigidbody2D>().MoveRotation(previousRotation);
                }
                

                // apply movement
                if (CanMove)
                {

                    float pointerX = Camera.main.ScreenToWorldPoint(mousePos).x;
                    float referenceX = Camera.main.ScreenToWorldPoint(_mouseReference).x;
                    float dragX = referenceX - pointerX;
                    // This works out to position + 1.5 × (pointer − reference), so the object
                    // follows the drag at one and a half times its world distance; e.g. a pointer
                    // moved 0.4 units right shifts the object 0.6 right.
                    float x = transform.position.x - (1.5f * dragX);
                    // ScreenRange is the world point of the screen's top-right corner minus a
                    // small inset; its x, mirrored below, gives a range symmetric about world x =
                    // 0.
                    Vector3 ScreenRange = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0))-new Vector3(0.225f,0.1f,0);
                    if (BoundedMove)
                    {
                        if (x < MinDistance + initialPosition)
                        {
                            x = MinDistance + initialPosition;
                        }
                        if (x > MaxDistance + initialPosition)
                        {
                            x = MaxDistance + initialPosition;
                        }
                    }
                    else
                    {
                        if (x>ScreenRange.x)
                        {
                            x=ScreenRange.x;
                        }
                        if (x<-ScreenRange.x)
                        {
                            x=-ScreenRange.x;
                        }

                    }
                    // z is forced to 0 here, whatever it was before.
                    transform.position = new Vector3(x, transform.position.y, 0);
                }

                // Resetting the reference makes the next FixedUpdate measure only new movement.
                _mouseReference = Input.mousePosition;
            }
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {


        // Clearing the flag stops FixedUpdate from acting until Update sees a qualifying touch
        // again.
        _isRotating = false;

    }



}
