/*
 * Floats an object around its starting local position on a figure-eight path. One axis follows
 * sin(theta) and the other sin(2·theta), with VerticalCross choosing which, and the phase starts
 * at a random value.
 */
using System;
using UnityEngine;

public class FloatMotion : MonoBehaviour
{
    public bool Floating;
    public Vector2 FloatDistance;
    public float FloatSpeed;

    private float theta;

    private Vector2 anchor;

    public bool VerticalCross;

	// Use this for initialization
	void Start ()
    {
        anchor = this.gameObject.transform.localPosition;
        theta = UnityEngine.Random.value * 2 * (float) Math.PI;

    }

    void Update()
    {
        if(Floating)
        {
            float yOffset = FloatDistance.y * (float)Math.Sin(theta * (VerticalCross ? 1 : 2));
            float xOffset = FloatDistance.x * (float)Math.Sin(theta * (VerticalCross ? 2 : 1));

            this.gameObject.transform.localPosition = new Vector3(anchor.x + xOffset, anchor.y + yOffset, 0);

            // Theta grows per frame rather than per second, so the motion speeds up or slows down
            // with the frame rate.
            theta += FloatSpeed / 60;
        }
    }
}
