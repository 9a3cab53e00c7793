using UnityEngine;

public class BackgroundBitRunner : MonoBehaviour
{
    public float torque;
    // Use this for initialization
    void Start()
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        body.AddTorque(torque);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
