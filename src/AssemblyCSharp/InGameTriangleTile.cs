/*
 * A Unity component for one board triangle that ties a BoardTriangle model to the TriangleWidget
 * found among its children. Init must run first: it stores the triangle and controller, routes
 * widget clicks to HandleClick and turns off dragging. StartPlace works only once per tile. It
 * marks the tile placed, so later clicks are ignored, sets the skin from the triangle's owner, and
 * starts a fly-in that shrinks the tile onto its spot. Update then advances that animation each
 * frame until it finishes, snaps the tile to its target and raises OnPlace.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

namespace AssemblyCSharp
{
	public class InGameTriangleTile : MonoBehaviour
	{
		public BoardTriangle BoardTriangle;
		/// <summary>
		/// Both callbacks start as empty lambdas, so they can be invoked before anyone subscribes.
		/// </summary>
		public System.Action OnPlace = () => { };
		public System.Action OnClick = () => { };
		public bool IsAnimating;
		bool _placed = false;
		string _placedSkinName = null;
		public Vector3 OriginalScale;
		public Vector3 OriginalPosition;
		GameController _controller;
		TriangleWidget _myWidget;
		public TriangleWidget MyWidget
		{
			get
			{
				// Unity's bool conversion treats a destroyed component as false, so the widget is
				// searched for again in that case as well as on first use.
				if (!_myWidget)
				{	_myWidget = GetComponentInChildren<TriangleWidget>();
				}
				return _myWidget;
			}
		}
		LinearAnimation _placeAnimation;

		public void Start()
		{
		}

		public void Init(BoardTriangle triangle, GameController controller)
		{
			BoardTriangle = triangle;
			_controller = controller;
			MyWidget.OnClick.AddListener(HandleClick);
			MyWidget.CanDrag = false;
		}

		public void HandleClick()
		{
			if (!_placed)
			{	OnClick();
			}
		}

		public void SetSkin(Skin skin)
		{
			// Only Player2 maps to the Black skin; every other state, including Empty and Start,
			// maps to White.
			Skin.Player skinPlayer = (BoardTriangle.State == TriangleState.Player2) ? Skin.Player.Black : Skin.Player.White;
			MyWidget.Init(skin, skinPlayer, MyWidget.ForceFullTile, BoardTriangle.Orientation);
		}

		public void StartPlace(Skin skin, InGameTriangleTile prefab, float scale)
		{
			// The flag is set before anything else, so a second call returns here and never starts
			// a second animation.
			if (_placed) { return; }
			_placed = true;
			_placeAnimation = new LinearAnimation(0, 1, 0.25f);
			Vector3 targetPosition = transform.localPosition;
			float bigScale = 300;
			float distance = 1000;
			int xRand;
			int yRand;
			// Random.Range with int bounds excludes the maximum, so each value is -1, 0 or 1.
			// Rejecting (0,0) leaves eight directions, and the tile never starts on its target.
			do
			{
				xRand = UnityEngine.Random.Range(-1, 2);
				yRand = UnityEngine.Random.Range(-1, 2);
			}
			while (xRand == 0 && yRand == 0);
			_placeAnimation.OnAnimate += (d) =>
			{
				// d runs from 0 to 1. At d=0 the size is 300 and the offset is 1000 units along
				// the chosen direction. At d=0.5 the size is 175 and the offset 500. At d=1 the
				// size is 50 and the offset 0.
				float size = bigScale - (bigScale - 50) * (float)d;
				transform.localScale = new Vector3(size, size, size);
				transform.localPosition = new Vector3(targetPosition.x + xRand * (distance - distance * (float)d), targetPosition.y + yRand * (distance - distance * (float)d), targetPosition.z);
			};
			_placeAnimation.OnFinish += () =>
			{
				// Sets the exact target after the last frame so float steps leave no drift, then
				// notifies listeners.
				transform.localPosition = targetPosition;
				OnPlace();
			};
			_placeAnimation.Animate();
			SetSkin(skin);
			// Moving to the last sibling draws this tile above its siblings under Unity UI
			// ordering.
			transform.SetAsLastSibling();
		}

		void Update()
		{
			if (_placeAnimation != null && !_placeAnimation.IsFinished)
			{
				_placeAnimation.Animate();
			}
		}

		private string GetFinalSpritePortion(TriangleState state)
		{
			// Player1 gives "_White_" plus the orientation, Player2 gives "_Black_" plus the
			// orientation, and Empty and Start give an empty string. Any other value throws, and
			// the message reports BoardTriangle.State, not the argument.
			switch (state)
			{
				case TriangleState.Empty:
					return string.Empty;

				case TriangleState.Player1:
					return "_White_" + BoardTriangle.Orientation;

				case TriangleState.Player2:
					return "_Black_" + BoardTriangle.Orientation;

				case TriangleState.Start:
					return string.Empty;

				default:
					throw new System.ApplicationException("Unhandled tile state in GetFinalSpritePortion(): " + BoardTriangle.State);
			}
		}

		public void SetTileState(TriangleState state)
		{
			BoardTriangle.State = state;
		}

		public void StopAnimating()
		{
			IsAnimating = false;
		}

		public TriangleOrientation GetTriangleOrientation()
		{
			return BoardTriangle.Orientation;
		}

		public TriangleState GetTileState()
		{
			return BoardTriangle.State;
		}

		internal void SetSortPosition(int position)
		{
		}

		internal void SetSortingLayerName(string name)
		{
			int id = SortingLayer.layers.Where(l => l.name == name).Select(l =>l.id).FirstOrDefault();
		}
	}
}
