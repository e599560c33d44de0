using UnityEngine;

public class SpecialBallCondition : MonoBehaviour
{
    public float mass = 5f;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Sets the mass of every "Ball"-tagged body every frame, so balls spawned later get it
        // too.
        GameObject[] balls =  GameObject.FindGameObjectsWithTag("Ball");
        foreach(GameObject ball in balls)
        {
            ball.GetComponent<Rigidbody2D>().mass = mass;
        }
    }
}
