/*
 * Makes an object bounce on its starting local height. After physics runs, if the object has sunk
 * below that floor it is snapped back onto it. Its vertical velocity is then reflected and scaled
 * by BounceRatio, and its horizontal velocity is zeroed.
 */
using System;
using UnityEngine;

public class Bounce : MonoBehaviour
{

    public bool Bouncing;
    public float BounceVelocity;
    public float BounceRatio;
    public float NewBounceCount;

    private float BounceCount = 0;

    private float floor;

    private Rigidbody2D rigidbody2d;

    void Start()
    {
        floor = this.gameObject.transform.localPosition.y;
        rigidbody2d = this.gameObject.GetComponent<Rigidbody2D>();
    }

    void LateUpdate()
    {
        if (this.Bouncing)
        {
            if (this.gameObject.transform.localPosition.y < this.floor)
            {
                this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, this.floor);

                float v = rigidbody2d.velocity.y * -1 * BounceRatio;

                // With NewBounceCount at 3, the fourth landing gets the fixed BounceVelocity kick,
                // and every third landing after that does too, because the count restarts at 0 and
                // is incremented straight away.
                if(BounceCount >= NewBounceCount)
                {
                    v = BounceVelocity;
                    BounceCount = 0;
                }

                BounceCount++;

                rigidbody2d.velocity = new Vector2(0, v);

            }
        }
    }
}
