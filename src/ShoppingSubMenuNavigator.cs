/*
 * Runs a carousel of the children under the first child, with swipes left and right. A right swipe
 * triggers "triggerLeft", moves the child at index 2 1500 units left and makes it the first
 * sibling. A left swipe triggers "triggerRight", moves the first child 1500 units right and makes
 * it the last sibling, so the items rotate.
 */
using DigitalRubyShared;
using UnityEngine;

public class ShoppingSubMenuNavigator : NavigationScreenBase
{
	private Animator Animator;

	private void Start()
	{
		SetupSwipeGestures(SwipeGestureRecognizerDirection.Left, SwipeGestureRecognizerDirection.Right);
		// Found after the gestures are registered; a swipe that ends before this line runs would
		// reach HandleSwipe with no Animator.
		Animator = GetComponentInChildren<Animator>();
	}

	public override void HandleSwipe(SwipeGestureRecognizerDirection direction)
	{
		Animator.SetTrigger(direction == SwipeGestureRecognizerDirection.Right ? "triggerLeft" : "triggerRight");
		if (direction == SwipeGestureRecognizerDirection.Right)
		{
			// Needs at least three children under the first child; the third moves to the front of
			// the order.
			var trans = gameObject.transform.GetChild(0).transform.GetChild(2);
			var pos = trans.transform.localPosition;
			trans.transform.localPosition = new Vector3(pos.x-1500, pos.y, 0);
			trans.transform.SetAsFirstSibling();
		}
		else
		{
			var trans = gameObject.transform.GetChild(0).transform.GetChild(0);
			var pos = trans.transform.localPosition;
			trans.transform.localPosition = new Vector3(pos.x+1500, pos.y, 0);
			trans.transform.SetAsLastSibling();
		}
	}
}
