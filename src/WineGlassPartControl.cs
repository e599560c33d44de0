/*
 * On any 2D collision while moving upward at 1 unit per second or faster, shatters the glass. Each
 * assigned part prefab spawns at the glass, gets pushed 40 to 50 units sideways in a random
 * direction and 40 to 70 upward, and gets a random spin.
 */
using UnityEngine;

public class WineGlassPartControl : MonoBehaviour
{

    public GameObject Part1, Part2;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Only upward speed counts, so a glass falling onto something has negative y velocity and
        // stays whole.
        if (GetComponent<Rigidbody2D>().velocity.y >= 1)
        {
            if (Part1)
            {
                GameObject part;
                part = Instantiate<GameObject>(Part1);
                part.transform.position = transform.position;
                float xForce = Random.Range(40f, 50f);
                // The integer Range excludes its upper bound, so this is an even coin flip between
                // 0 and 1.
                if(Random.Range(0,2) == 1){
                    xForce = -1 * xForce;
                }
                part.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForce, Random.Range(40f, 70f)));
                part.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-30f, 30f));
            }
            if (Part2)
            {
                GameObject part;
                part = Instantiate<GameObject>(Part2);
                part.transform.position = transform.position;
                float xForce = Random.Range(40f, 50f);
                if(Random.Range(0,2) == 1){
                    xForce = -1 * xForce;
                }
                part.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForce, Random.Range(40f, 70f)));
                part.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-30f, 30f));
                // The glass is destroyed only in this branch, so without Part2 it survives and can
                // spawn Part1 again on later hits.
                Destroy(gameObject);
            }
        }
    }
}
