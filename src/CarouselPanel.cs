/*
 * Holds a panel's width and integer slot. Reposition stores the new slot and places the panel at
 * slot times Width along local x, so slot -2 with width 500 lands at x = -1000.
 */
using UnityEngine;

public class CarouselPanel : MonoBehaviour {
    private float _width;
    public int _position;
    public float Width 
    { 
        get { 
            return _width; 
        } 
        set { 
            _width = value; 
        } 
    }


    public int Position
    {
        get { return _position; }
        set { _position = value; }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Reposition(int newPos)
    {
        Position = newPos;
        gameObject.transform.localPosition = new Vector3(newPos * Width, 0, 0);
    }
}
