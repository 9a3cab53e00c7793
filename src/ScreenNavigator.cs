/*
 * Shows one screen of a grid at a time by moving a large virtual space under a fixed viewport.
 * Start lays the screens out by their slot coordinates and makes the first one the anchor. Each
 * frame Update pulls VirtualSpace toward the anchor with a damped spring. While the user is not
 * touching, it may move the anchor to a nearer screen, it locks dragging to one axis and it snaps
 * when close. Swipes and AutoNavigateTo change the anchor. A request made during an automatic move
 * either takes over or waits in a queue that is emptied on snap. Player state is saved on quit and
 * on pause.
 */
using DigitalRubyShared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenNavigator : NavigationScreenBase
{
	/// <summary>
	/// Velocity is multiplied by NavDragCoefficient each frame, so values below 1 damp the spring.
	/// Within SnapDistance of the target, the position snaps.
	/// </summary>
	public float NavDragCoefficient;
	public float SnapDistance;
	public GenericScreen[] Screens;
	private GenericScreen AnchorScreen;
	public BackgroundLayer[] BackgroundLayers;
	/// <summary>
	/// Screens listed here are never queued and never interrupt an automatic move; they are reached
	/// only when no automatic move is running.
	/// </summary>
	public GenericScreen[] DirectNavigationOnly;
	private bool _unSnapped = false;
	private Vector3 _lastLocation;
	private bool AutoNavigating;
	private Queue<GenericScreen> AutoNavigationQueue;

	public static ScreenNavigator Instance;
	private static Rect? _viewPortRect;
	private static GameObject _screenScrollView;
	private static ScrollRect _screenScrollRect;
	private static GameObject _virtualSpace;
	public GenericScreen ResetGameContainerOnNavigationScreen;
	public GameObject GameContainerPrefab;

	public static Rect ViewPortRect
	{
		get
		{	if (_viewPortRect == null)
			{	_viewPortRect = GameObject.Find("ScreenViewport").GetComponent<RectTransform>().rect;
			}
			return _viewPortRect.Value;
		}
	}

	public static GameObject ScreenScrollView
	{
		get
		{	if (_screenScrollView == null)
			{	_screenScrollView = GameObject.Find("ScreenScrollView");
			}
			return _screenScrollView;
		}
	}

	public static ScrollRect ScreenScrollRect
	{
		get
		{	if (_screenScrollRect == null)
			{	_screenScrollRect = ScreenScrollView.GetComponent<ScrollRect>();
			}
			return _screenScrollRect;
		}
	}

	public static GameObject VirtualSpace
	{
		get
		{	
			if(_virtualSpace == null)
			{	_virtualSpace = GameObject.Find("ScreenVirtualSpace");
			}
			return _virtualSpace;
		}
	}

	private void OnApplicationQuit()
	{
		PlayerState.Instance.Save();
	}

	private void OnApplicationPause(bool pauseStatus)
	{		   
		// The pause handler checks for a missing PlayerState, while the quit handler assumes one
		// exists.
		if (PlayerState.Instance != null)
		{
			PlayerState.Instance.Save();
		}
	}

	private void OnEnable()
	{
		Instance = this;
	}

	private void Start()
	{
		PlayerState.Instance.GameStarts++;
		SetupSwipeGestures(SwipeGestureRecognizerDirection.Up, SwipeGestureRecognizerDirection.Down, SwipeGestureRecognizerDirection.Left, SwipeGestureRecognizerDirection.Right);
		
		foreach (var s in Screens)
		{	var t = s.GetComponent<RectTransform>();
			if (t != null)
			{
				t.sizeDelta = new Vector2(ViewPortRect.width, ViewPortRect.height);
			}

			// With a 1000x2000 viewport, slot (1,0) gets x = 1000 + 500 + 4000 = 5500 and y = 0 -
			// 1000 - 4000 = -5000.
			var pos = new Vector3(ViewPortRect.width * s.screenSlotX + ViewPortRect.width * 0.5f - _zeroPosition.x, (ViewPortRect.height * s.screenSlotY) - (ViewPortRect.height * 0.5f) - _zeroPosition.y, 0);
			s.transform.localPosition = pos;
		}
		// The first screen in Screens is the starting anchor, so the array must not be empty.
		AnchorScreen = Screens[0];
		VirtualSpace.transform.localPosition = _zeroPosition;
		AutoNavigationQueue = new Queue<GenericScreen>();
	}

	/// <summary>
	/// The VirtualSpace position that centres slot (0,0); other targets are offset from it by whole
	/// viewports.
	/// </summary>
	private static Vector3 _zeroPosition = new Vector3(-4000, 4000, 0);

	public override void HandleSwipe(SwipeGestureRecognizerDirection direction)
	{
		GenericScreen target = FindAdjacentScreen(direction);
		AutoNavigateTo(target);
	}

	private GenericScreen FindAdjacentScreen(SwipeGestureRecognizerDirection direction)
	{
		GenericScreen up = null, down = null, left = null, right = null;
		foreach (var screen in Screens)
		{
			// A neighbour counts only if the anchor allows moving that way. If two screens share a
			// slot, the later one in Screens wins.
			if (AnchorScreen.canMoveUp && screen.screenSlotY == AnchorScreen.screenSlotY + 1 && screen.screenSlotX == AnchorScreen.screenSlotX)
			{	up = screen;
			}
			if (AnchorScreen.canMoveDown && screen.screenSlotY == AnchorScreen.screenSlotY - 1 && screen.screenSlotX == AnchorScreen.screenSlotX)
			{	down = screen;
			}
			if (AnchorScreen.canMoveLeft && screen.screenSlotX == AnchorScreen.screenSlotX - 1 && screen.screenSlotY == AnchorScreen.screenSlotY)
			{	left = screen;
			}
			if (AnchorScreen.canMoveRight && screen.screenSlotX == AnchorScreen.screenSlotX + 1 && screen.screenSlotY == AnchorScreen.screenSlotY)
			{	right = screen;
			}
		}

		// Directions are inverted: swiping up returns the screen with slotY one lower, and swiping
		// left returns the one with slotX one higher.
		switch (direction)
		{
			case SwipeGestureRecognizerDirection.Up:
				return down;
			case SwipeGestureRecognizerDirection.Down:
				return up;
			case SwipeGestureRecognizerDirection.Left:
				return right;
			case SwipeGestureRecognizerDirection.Right:
				return left;
			default:
				return null;
		}
	}

	private Vector3 GetScreenTargetPosition(GenericScreen screen)
	{	
		// With a 1000x2000 viewport, slot (2,-1) gives (-4000 - 2000, 4000 + 2000) = (-6000,
		// 6000).
		Vector3 targetPosition = new Vector3(
											_zeroPosition.x - ViewPortRect.width * screen.screenSlotX, 
											_zeroPosition.y - ViewPortRect.height * screen.screenSlotY,
											0);
		return targetPosition;
	}

	public void AutoNavigateTo(GenericScreen target)
	{
		if (target == null) { return; }

		// With no automatic move running, any target, even a direct-only one, is taken at once.
		// During a move, a target in line and not direct-only takes over at once, and others that
		// are not direct-only are queued. A direct-only target requested during a move is dropped.
		if(!AutoNavigating || (isInline(target) && indirectNavigationAllowed(target)))
		{	
			// The leaving screen is told first and the arriving one second, before the anchor
			// changes.
			AnchorScreen.OnNavigateAway.Invoke();
			target.OnNavigatedTo.Invoke();
			AnchorScreen = target;

			AutoNavigating = true;
			// The scroll rect stays off until Update snaps to the target, which turns it back on.
			ScreenScrollRect.enabled = false;
			if (AnchorScreen.NavigationFlairs != null)
			{	foreach (var anim in AnchorScreen.NavigationFlairs)
				{	if (anim != null)
					{	anim.SetTrigger("trigger");
					}
				}
			}
		}
		else if (indirectNavigationAllowed(target))
		{	AutoNavigationQueue.Enqueue(target);
		}
	}

	private bool isInline(GenericScreen target)
	{	int snapLimit = 50;
		var navTarget = GetScreenTargetPosition(target);
		var curPos = VirtualSpace.transform.localPosition;
		if(curPos.x > navTarget.x - snapLimit && 
			curPos.x < navTarget.x + snapLimit)
		{	return true;
		}
		if (curPos.y > navTarget.y - snapLimit &&
			curPos.y < navTarget.y + snapLimit)
		{
			return true;
		}
		return false;
	}

	private bool indirectNavigationAllowed(GenericScreen target)
	{	foreach(var gScr in DirectNavigationOnly)
		{	if(gScr == target)
			{	return false;
			}
		}
		return true;
	}

	private Vector3 _navVelocity = new Vector3(0, 0, 0);
	public float SpringConstant = 0.01f;

	void Update()
	{	if (AnchorScreen != null)
		{
			Vector3 curPos = VirtualSpace.transform.localPosition;
			Vector3 targetPos = GetScreenTargetPosition(AnchorScreen);
			Vector3 disp = targetPos - curPos;
			// With SpringConstant 0.01, a 1000-unit gap adds 10 units per frame to the velocity
			// before drag is applied.
			_navVelocity += disp * SpringConstant;
			_navVelocity *= NavDragCoefficient;
			// While a finger is down outside an automatic move, velocity keeps building but the
			// spring does not move the space.
			if (Input.touchCount == 0 || AutoNavigating)
			{	VirtualSpace.transform.localPosition += _navVelocity;
			}

			if (!AutoNavigating)
			{	foreach (var s in Screens)
				{	if (s == AnchorScreen) { continue; }
					// With no touches and no automatic move, the first other screen whose target
					// is nearer than the anchor's becomes the anchor. The rest of this frame is
					// skipped, including the parallax update and _lastLocation.
					if ((GetScreenTargetPosition(s) - curPos).magnitude < disp.magnitude && Input.touchCount == 0)
					{	AnchorScreen = s;
						return;
					}
				}
			}
			

			// Once set, this stays set until the snap below clears it.
			if (disp.magnitude > SnapDistance || Input.touchCount > 0 || AutoNavigating)
			{	_unSnapped = true;
			}

			if(_unSnapped)
			{	if ((_lastLocation - VirtualSpace.transform.localPosition).magnitude >= 0 && !AutoNavigating)
				{	var pos = VirtualSpace.transform.localPosition;
					// theta is the angle of the gap from horizontal, and |cos 2θ| is 1 along an
					// axis and 0 on a diagonal. A gap of (100,0) is kept whole, while (100,100) is
					// pulled fully back to the target. A zero x gap with a non-zero y gives theta
					// of 90° and a factor of 1. A zero gap on both axes gives NaN, which the check
					// below skips.
					var theta = Math.Atan(Math.Abs((disp.y) / (disp.x)));
					var thetaModifier = Math.Abs(Math.Cos(theta * 2));
					float newX = targetPos.x + (pos.x - targetPos.x) * (float)thetaModifier;
					float newY = targetPos.y + (pos.y - targetPos.y) * (float)thetaModifier;
					// On the dominant axis, the other coordinate is pinned to the target. The
					// dominant one is limited to one viewport from the target if the anchor allows
					// that move, and pinned otherwise.
					if (disp.x < 0 && Math.Abs(disp.x) > Math.Abs(disp.y))
					{	newY = targetPos.y;
						newX = AnchorScreen.canMoveLeft ? Math.Min(targetPos.x + ViewPortRect.width, newX) : targetPos.x;
					}
					else if (disp.x > 0 && Math.Abs(disp.x) > Math.Abs(disp.y))
					{
						newY = targetPos.y;
						newX = AnchorScreen.canMoveRight ? Math.Max(targetPos.x - ViewPortRect.width, newX) : targetPos.x;
					}
					else if(disp.y > 0 && Math.Abs(disp.y) > Math.Abs(disp.x))
					{
						newX = targetPos.x;
						newY = AnchorScreen.canMoveUp ? Math.Max(targetPos.y - ViewPortRect.height, newY) : targetPos.y;
					}
					else if (disp.y < 0 && Math.Abs(disp.y) > Math.Abs(disp.x))
					{
						newX = targetPos.x;
						newY = AnchorScreen.canMoveDown ? Math.Min(targetPos.y + ViewPortRect.height, newY) : targetPos.y;
					}

					if (!float.IsNaN(newX) && !float.IsNaN(newY))
					{	VirtualSpace.transform.localPosition = new Vector3(newX, newY, 0);
					}
				}
				//snap to target and remove unsnap marker
				if (disp.magnitude < SnapDistance)
				{	if (Input.touchCount == 0 || AutoNavigating)
					{	VirtualSpace.transform.localPosition = targetPos;
						_navVelocity = Vector3.zero;
						_unSnapped = false;

						ScreenScrollRect.velocity = Vector2.zero;
						if(AutoNavigating)
						{	AutoNavigating = false;
							ScreenScrollRect.enabled = true;
							if(AutoNavigationQueue.Count > 0)
							{	AutoNavigateTo(AutoNavigationQueue.Dequeue());
							}
						}
					}
				}
			}

			//move parallax forgrounds
			foreach (var bkg in BackgroundLayers)
			{	if (!bkg.activated && VirtualSpace.transform.localPosition - (_lastLocation) == Vector3.zero)
				{	bkg.activated = true;
				}
				bkg.TrackForeground();
			}
			// Kept for the next frame's stillness check.
			_lastLocation = VirtualSpace.transform.localPosition;
		}
	}
}
