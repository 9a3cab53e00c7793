/*
 * Flies a tile sprite in from a screen corner onto the board tile that is currently animating, in
 * two timed stages. Animate sets the sprite, picks that tile, scales the sprite, places it by
 * whose turn it is and starts stage one toward a point near that corner. Update then moves it
 * linearly each frame from the elapsed time. When stage one runs out, OnStageOneComplete starts
 * stage two, a shrink to half scale and a move onto the tile. When stage two ends, the tile is
 * told to stop animating, OnComplete fires and the object is destroyed, so OnComplete must be
 * assigned before then.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
    public class TriangleAnimator : MonoBehaviour
    {
        // move vars
        private float startMoveTimeInSeconds;
        /// <summary>
        /// Move timing and endpoints written by AnimateMove and read each frame by Update.
        /// </summary>
        private float elapsedMoveTimeInSeconds;
        private float moveDuration;
        private Vector3 startPosition;
        private Vector3 endPosition;

        // size vars
        private float startSizeTimeInSeconds;
        /// <summary>
        /// Size timing and endpoints written by AnimateSize; Update uses them only once stage one
        /// is complete.
        /// </summary>
        private float elapsedSizeTimeInSeconds;
        private float sizeDuration;
        private Vector2 initialSize;
        private Vector2 endSize;

        private Vector2 stageOneDestination;
        /// <summary>
        /// Tells Update which stage is ending when the move time runs out: false means stage one,
        /// true means stage two.
        /// </summary>
        private bool isStageOneComplete;
        private Action OnStageOneComplete;
        /// <summary>
        /// Update does nothing until AnimateMove sets this, so Animate must be called first.
        /// </summary>
        private bool isAnimating;

        private RectTransform _rectTransform;
        private GameController _controller;
        private InGameTriangleTile _parentTile;

        public Action OnComplete;

        public void Animate(Sprite sprite, float renderScale, GameController controller)
        {
            // set vars
            _controller = controller;
            this.gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
            var tiles = FindObjectsOfType<InGameTriangleTile>();
            // Starts with the first tile found, then the loop lets any tile with IsAnimating
            // replace it, so the last animating tile wins; the scene needs at least one
            // InGameTriangleTile or this index fails.
            _parentTile = tiles[0]; // get the MAIN tile
            for (int i = 1; i < tiles.Length; ++i)
            {
                if (tiles[i].IsAnimating)
                {
                    _parentTile = tiles[i];
                }
            }

            // get objects
            _rectTransform = GetComponent<RectTransform>();

            // set size
            _rectTransform.localScale = new Vector2(renderScale, renderScale) * 1.5f;

            // get screen vars
            RectTransform canvasRect = UnityEngine.Object.FindObjectOfType<GenericScreen>().GetComponent<RectTransform>();
            float canvasWidth = canvasRect.rect.width;
            float canvasHeight = canvasRect.rect.height;

            // set anchor point and move to proper side of screen
            TriangleState player = controller.GetPlayerTurn();
            // Player1 starts just past the top-right corner of the canvas and every other player
            // just past the bottom-left; each stage-one target is pulled in to 90%, for example
            // canvas width 800 gives x = 400 * 0.9 = 360.
            if (player == TriangleState.Player1)
            {
                _rectTransform.localPosition = new Vector2(canvasWidth / 2 + 0.5f, canvasHeight / 2 + 0.865f);
                stageOneDestination = new Vector2(canvasWidth / 2 * 0.9f, (canvasHeight / 2 - TriangleSize.Height) * 0.9f);
            }
            else
            {
                _rectTransform.localPosition = new Vector2(-canvasWidth / 2 - 0.5f, -canvasHeight / 2 - 0.865f);
                stageOneDestination = new Vector2(-canvasWidth / 2 * 0.9f, (-canvasHeight / 2 + TriangleSize.Height) * 0.9f);

            }

            // assign animation
            float stageOneDuration = 0.15f;
            float stageTwoDuration = 0.15f;
            // Stage one uses half its duration, 0.15 / 2 = 0.075 seconds.
            AnimateMove(stageOneDestination, stageOneDuration / 2);

            // The handler is added with +=, so each further call to Animate adds another stage-two
            // handler.
            OnStageOneComplete += () =>
            {
                AnimateSize(0.5f, stageTwoDuration);
                // The tile position is read when stage one ends, not when Animate runs.
                AnimateMove(_parentTile.transform.localPosition, stageTwoDuration);
            };

        }

        void Update()
        {
            if (!isAnimating)
            {
                return; // not animating
            }

            // Position is start plus the distance scaled by elapsed / duration; the ratio is not
            // clamped, so the final frame of a stage can pass slightly beyond its target.
            elapsedMoveTimeInSeconds = Time.time - startMoveTimeInSeconds;
            float xDistance = endPosition.x - startPosition.x;
            float yDistance = endPosition.y - startPosition.y;
            float xCoord = xDistance * (elapsedMoveTimeInSeconds / moveDuration);
            float yCoord = yDistance * (elapsedMoveTimeInSeconds / moveDuration);
            Vector3 moveAmount = new Vector3(xCoord, yCoord);
            _rectTransform.localPosition = startPosition + moveAmount;

            // Example: with duration 0.075, an elapsed time of 0.08 ends the current stage.
            if (elapsedMoveTimeInSeconds > moveDuration)
            {
                if (isStageOneComplete) // end stage two
                {
                    // Snaps onto the tile exactly, since the interpolated position may have
                    // overshot.
                    _rectTransform.localPosition = endPosition;
                    _parentTile.StopAnimating();
                    OnComplete();
                    Destroy(this.gameObject);
                }
                else // end  stage one
                {
                    // Order matters: the handler calls AnimateMove, which sets isAnimating back to
                    // true, and the flag is set only after it runs so this branch is not taken
                    // twice.
                    elapsedMoveTimeInSeconds = 0;
                    isAnimating = false;
                    OnStageOneComplete();
                    isStageOneComplete = true;
                }
            }

            // animate size if stage one is complete
            if (isStageOneComplete)
            {
                // In the frame stage one ends, AnimateSize has just reset the start time, so t
                // starts near 0.
                elapsedSizeTimeInSeconds = Time.time - startSizeTimeInSeconds;
                float t = elapsedSizeTimeInSeconds / sizeDuration;
                // Scales linearly from the initial to the end size; t is not clamped past 1, and
                // the Vector2 result again sets z scale to 0.
                _rectTransform.localScale = initialSize + (endSize - initialSize) * t;
            }
            
        }

        public void AnimateMove(Vector3 destinationLocation, float duration)
        {
            isAnimating = true;
            startMoveTimeInSeconds = Time.time;
            moveDuration = duration;
            // The move starts from wherever the sprite is now, so stage two begins from the final
            // stage-one position.
            startPosition = _rectTransform.localPosition;
            endPosition = destinationLocation;
        }

        public void AnimateSize(float scaleFactor, float duration)
        {
            startSizeTimeInSeconds = Time.time;
            sizeDuration = duration;
            initialSize = _rectTransform.localScale;
            // Stage two passes 0.5, so a scale of 3 shrinks toward 1.5.
            endSize = initialSize * scaleFactor;
        }
    }
}
