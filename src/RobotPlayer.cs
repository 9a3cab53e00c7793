using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The model will notify the player when it's that players move.
/// 
/// Move priority:
/// 
/// (TOP TIER)
/// Game winning move for this player.
/// 
/// (Middle tier)
/// Block a move that would win the game for the opponent.
/// 
/// (Bottom tier)
/// Look one move ahead: avoid moves that open a win for the opponent,
/// prefer moves that set up wins for this player.
/// 
/// Otherwise a random move.
/// </summary>
public class RobotPlayer : BaseGamePlayer
{
    /// <summary>
    /// Sorts candidate spots into four ranked buckets and picks from them, with a chance of
    /// mistakes.
    /// </summary>
    private class MoveTracker
    {
        private List<BoardTriangle> _winningMoves = new List<BoardTriangle>(30);
        private List<BoardTriangle> _goodMoves = new List<BoardTriangle>(30);
        private List<BoardTriangle> _indeterminantMoves = new List<BoardTriangle>(30);
        private List<BoardTriangle> _badMoves = new List<BoardTriangle>(30);
        
    private System.Random _random = new System.Random();

    public IList<BoardTriangle> IndeterminantMoves
    {
       get { return _indeterminantMoves; }
    }

        public void Clear()
        {
            _winningMoves.Clear();
            _goodMoves.Clear();
            _indeterminantMoves.Clear();
            _badMoves.Clear();
        }

        internal BoardTriangle PickMove(double baseChance, int count, int robotLevel)
        {

            // The mistake chance grows with the number of open spots and falls with robot level;
            // 0.05 * 20 / 40 = 0.025.
            double chanceOfMistake = baseChance * count / robotLevel;
            
            Func<bool> IsThisADumbMove = () =>
            {
                //get a value between 0 and 1 and see if it's greater or less than our threshold
                return _random.NextDouble() < chanceOfMistake;
            };

            // Top buckets are taken unless a mistake is rolled; the lower two are taken only when
            // a mistake is rolled, so with a zero chance they are skipped and null comes back.
            if (_winningMoves.Count > 0 && !IsThisADumbMove())
            {
                // Always the first winning spot found, not a random one.
                return _winningMoves[0];
            }
            if (_goodMoves.Count > 0 && !IsThisADumbMove())
            {
                return _goodMoves[_random.Next(_goodMoves.Count)];
            }
            if (_indeterminantMoves.Count > 0 && IsThisADumbMove())
            {
                return _indeterminantMoves[_random.Next(_indeterminantMoves.Count)];
            }
            if (_badMoves.Count > 0 && IsThisADumbMove())
            {
                return _badMoves[_random.Next(_badMoves.Count)];
            }
            return null;
        }

        internal void AddWinningMove(BoardTriangle move)
        {
            _winningMoves.Add(move);
        }

        internal void AddGoodMove(BoardTriangle move)
        {
            _goodMoves.Add(move);
        }

        internal void AddIndeterminantMove(BoardTriangle move)
        {
            _indeterminantMoves.Add(move);
        }

        internal void AddBadMove(BoardTriangle move)
        {
            _badMoves.Add(move);
        }
    }

    private BoardTriangle _pickedMove;

    /// <summary>
    /// When the player is in control of a robot, the model will notify this class when it's not that robots move
    /// </summary>
    /// <param name="playerNumber"></param>
    public override void NotifyMove(int x, int y, TriangleState playerNumber)
    {
        //Our own move, nothing to respond to
        if(playerNumber == PlayerNumber)
        {
            return;
        }

        //Pick the next spot to move on - Winning move if exists, else stall if possible, else other moves
        //Get all of the the indicies we can go to
        BoardTriangle[] indicies = _gameModel.Tiles.Where(t => t.State == TriangleState.Empty).ToArray();

        //First pass: Place base moves into there slots
        _step1Moves.Clear();

        //These moves are countered by the AI - we could probably get fancy here too
        TriangleState playerOpponent = PlayerNumber == TriangleState.Player1 ? TriangleState.Player2 : TriangleState.Player1;

        foreach (BoardTriangle index in indicies)
        {
            if(_gameModel.GetWinningMove(index.BoardLocation, index.Orientation, PlayerNumber) != null)
            {
                _step1Moves.AddWinningMove(index);
            }
            else if(_gameModel.GetWinningMove(index.BoardLocation, index.Orientation, playerOpponent) != null)
            {
                // A spot where the opponent would win is marked good, so taking it blocks them.
                _step1Moves.AddGoodMove(index);
            }
            else
            {
                _step1Moves.AddIndeterminantMove(index);
            }//do not add a "bad step" for this tier, as we can't determine this step is bad onestep
        }

        //Roll to see if we need to go into step2
        _pickedMove = _step1Moves.PickMove(0, indicies.Length, _robotLevel);

        //Initialize the second final step now, in the event we need it for step 3
        _step2Moves.Clear();

        //We rolled no winning move, so go to the next step for all indeterminant moves
        if (_pickedMove == null)
        {
            // Each candidate is tried on a clone so the real board and its scene tiles are left
            // alone.
            foreach (BoardTriangle indeterminantMove in _step1Moves.IndeterminantMoves)
            {
                //Clone the model & find all possible options for the adjacent tiles that will be created!

                //Set the clone's current tile to us so we can increment the winning move function
                GameBoard clone = _gameModel.Clone();
                BoardTriangle tile = clone.GetTile(indeterminantMove.BoardLocation);

                tile.State = PlayerNumber;

                //Add the new tiles
                clone.SpawnAdjacentTiles(tile);

                //Find the uninitialized tiles (e.g. not us, not opponent)
                BoardTriangle[] nextTurnIndicies = clone.Tiles.Where(t => t.State == TriangleState.Empty).ToArray();

                int count = 0;
                foreach (BoardTriangle nextSpotTriangle in nextTurnIndicies)
                {
                    //If any of these open tiles spot the opponents turn them into a winning move, it's a bad move
                    if (clone.GetWinningMove(nextSpotTriangle.BoardLocation, nextSpotTriangle.Orientation, playerOpponent) != null)
                    {
                        count = -1;
                        break;
                    }
                    else if (clone.GetWinningMove(nextSpotTriangle.BoardLocation, nextSpotTriangle.Orientation, PlayerNumber) != null)
                    {
                        //If we can pick up turns in the clone board after this move, this is called a set up move
                        count++;
                    }
                }

                // -1 means the opponent can win next; 1 set-up win is good and 2 or more is
                // treated as winning.
                if (count == -1)
                {
                    _step2Moves.AddBadMove(indeterminantMove);
                }
                else if (count == 0)
                {
                    _step2Moves.AddIndeterminantMove(indeterminantMove);
                }
                else if (count == 1)
                {
                    _step2Moves.AddGoodMove(indeterminantMove);
                }
                else
                {
                    _step2Moves.AddWinningMove(indeterminantMove);
                }
            }

            //Base this on the original indeterminant move number before spawning tiles
            _pickedMove = _step2Moves.PickMove(.05, indicies.Length, _robotLevel);

            //If we didn't pick a good or winning move, there isn't any better than just a random move so do that!
            if (_pickedMove == null)
            {
                // Assumes at least one open spot exists; with none this would throw.
                _pickedMove = indicies[_random.Next(indicies.Length)];
            }
        }

        // The pick is made at once, but the move is made from a coroutine after a delay.
        MainThread.Run(DoMove);
    }
    private IEnumerator DoMove()
    {
        // A fixed pause before the robot moves; by then the pick may no longer be a valid move,
        // and TryMove then just returns false.
        yield return new WaitForSeconds(1.2f);

        _gameModel.TryMove(_pickedMove.BoardLocation.X, _pickedMove.BoardLocation.Y, PlayerNumber);
    }


    private System.Random _random = new System.Random();
    private MoveTracker _step1Moves = new MoveTracker();
    private MoveTracker _step2Moves = new MoveTracker();

    /// <summary>
    /// Combines options in each step with skill checks for each step of the hierarchy
    /// 
    /// Higher number is more robotic (harder AI)
    /// </summary>
    private int _robotLevel = 40;


    public RobotPlayer(string name, GameBoard model, TriangleState playerNumber) : base(name, model, playerNumber)
    {
    }
}
