/*
 * Base for screens that respond to swipes through the Fingers gesture library. Subclasses pass
 * directions to SetupSwipeGestures, which creates one recognizer per direction on SwipeSurface and
 * registers it with FingersScript. When a swipe reaches the Ended state, its direction goes to the
 * abstract HandleSwipe.
 */
using DigitalRubyShared;
using UnityEngine;

public abstract class NavigationScreenBase : MonoBehaviour
{
	public GameObject SwipeSurface;

	private void Start()
	{
		// Called with no arguments, so nothing is registered here; subclasses name their
		// directions.
		SetupSwipeGestures();
	}

	protected SwipeGestureRecognizer CreateSwipeRecognizer(SwipeGestureRecognizerDirection direction)
	{
		SwipeGestureRecognizer swipeGesture = new SwipeGestureRecognizer();
		swipeGesture.PlatformSpecificView = SwipeSurface;
		swipeGesture.Direction = direction;
		swipeGesture.StateUpdated += SwipeGesture_StateUpdated;
		swipeGesture.DirectionThreshold = 1.0f;
		FingersScript.Instance.AddGesture(swipeGesture);

		return swipeGesture;
	}

	void SwipeGesture_StateUpdated(GestureRecognizer gesture)
	{
		// Only completed swipes are acted on; intermediate state updates are ignored.
		if (gesture.State == GestureRecognizerState.Ended)
		{
			SwipeGestureRecognizer swipeGesture = (SwipeGestureRecognizer)gesture;
			HandleSwipe(swipeGesture.Direction);
		}
	}

	protected void SetupSwipeGestures(params SwipeGestureRecognizerDirection[] directions)
	{
		foreach (var direction in directions)
		{
			CreateSwipeRecognizer(direction);
		}
	}

	public abstract void HandleSwipe(SwipeGestureRecognizerDirection direction);
}
