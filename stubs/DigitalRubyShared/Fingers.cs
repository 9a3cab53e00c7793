// Stand-in for the Fingers gestures plug-in (DigitalRubyShared): FingersScript records the track of
// touch points that Input gives while a finger is down, and on release hands it to every swipe
// recognizer whose PlatformSpecificView is the touched surface. A recognizer works out the
// direction from the track (DirectionThreshold) and, where it matches, goes to Ended and raises
// StateUpdated.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
    public enum GestureRecognizerState { Possible, Began, Executing, Ended, Failed }

    [Flags]
    public enum SwipeGestureRecognizerDirection { Left = 1, Right = 2, Down = 4, Up = 8, Any = Left | Right | Down | Up }

    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    public class GestureRecognizer
    {
        public GestureRecognizerState State { get; private set; }
        public object PlatformSpecificView;
        public event GestureRecognizerStateUpdatedDelegate StateUpdated;

        internal void SetState(GestureRecognizerState state)
        {
            State = state;
            StateUpdated?.Invoke(this);
        }
    }

    public class SwipeGestureRecognizer : GestureRecognizer
    {
        public SwipeGestureRecognizerDirection Direction = SwipeGestureRecognizerDirection.Any;
        public float DirectionThreshold = 1.5f;
        public float MinimumDistanceUnits = 30;

        /// <summary>The track's direction, when one axis beats the other by DirectionThreshold.</summary>
        internal void Recognize(Vector2 start, Vector2 end)
        {
            Vector2 d = end - start;
            SwipeGestureRecognizerDirection? found = null;
            if (d.magnitude < MinimumDistanceUnits) found = null;
            else if (Math.Abs(d.x) > Math.Abs(d.y) * DirectionThreshold) found = d.x < 0 ? SwipeGestureRecognizerDirection.Left : SwipeGestureRecognizerDirection.Right;
            else if (Math.Abs(d.y) > Math.Abs(d.x) * DirectionThreshold) found = d.y < 0 ? SwipeGestureRecognizerDirection.Down : SwipeGestureRecognizerDirection.Up;
            if (found == null || (Direction & found.Value) == 0) return;
            SetState(GestureRecognizerState.Ended);
            SetState(GestureRecognizerState.Possible);
        }
    }

    public class FingersScript : MonoBehaviour
    {
        public static FingersScript Instance { get; private set; }
        readonly List<GestureRecognizer> _gestures = new List<GestureRecognizer>();
        readonly List<Vector2> _track = new List<Vector2>();
        GameObject _surface;

        void OnEnable() { Instance = this; }

        public bool AddGesture(GestureRecognizer gesture)
        {
            if (_gestures.Contains(gesture)) return false;
            _gestures.Add(gesture);
            return true;
        }

        void Update()
        {
            if (Input.touchCount > 0)
            {
                if (_track.Count == 0) _surface = Input.touchedObject;
                _track.Add(Input.mousePosition);
                return;
            }
            if (_track.Count == 0) return;
            var start = _track[0];
            var end = _track[_track.Count - 1];
            _track.Clear();
            foreach (var g in _gestures.ToArray())
                if (g is SwipeGestureRecognizer swipe && ReferenceEquals(g.PlatformSpecificView, _surface)) swipe.Recognize(start, end);
        }
    }
}
