using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ExecuteInEditMode makes these settings run in the editor as well as at play time.
/// </summary>
[ExecuteInEditMode]
public class GenericScreen : MonoBehaviour
{
    /// <summary>
    /// The screen's slot in the navigation grid; the canMove flags say which neighbours can be
    /// reached from here.
    /// </summary>
    public int screenSlotX;
    public int screenSlotY;

    public bool canMoveLeft;
    public bool canMoveUp;
    public bool canMoveRight;
    public bool canMoveDown;

    public Animator[] NavigationFlairs;

    public UnityEvent OnNavigatedTo;
    public UnityEvent OnNavigateAway;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
