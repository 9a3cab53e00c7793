/*
 * Draws a skin's animated triangle tile into a RawImage and turns presses into clicks. Init or
 * SetCharacteristics choose the skin, player and orientation, and give the image its own copy of
 * the up or down mask material. SetAnimationLevel picks a random frame range, which Update then
 * steps through on unscaled time. Idle and Basic ranges repeat after a random pause, while other
 * levels play once and stop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TriangleWidget : MonoBehaviour
{
    public RawImage TheImage;
    public Material MaskUp;
    public Material MaskDown;

    public UnityEvent OnClick;

    public bool ForceFullTile;

    public bool CanDrag = true;

    public Skin MySkin;
    private Skin.Player _player;
    private TriangleOrientation _orientation;

    private Skin.SpriteLevel _animationLevel = Skin.SpriteLevel.Basic;

    private TriangleAnimationSet[] _animationSets;
    private int _currentFrame = 0;
    private TriangleAnimationSet _currentSet;
    private Vector3 _firstMousePosition;
    private float _totalMouseDisplacement;
    private bool _mouseHere;

    private System.Random _rand = new System.Random();
    /// <summary>
    /// Starting at float.MaxValue keeps Update from drawing anything until an animation level is
    /// set.
    /// </summary>
    private float _nextFrameTime = float.MaxValue;

    void Update()
    {
        if (Time.unscaledTime > _nextFrameTime)
        {
            MySkin.PopulateRawImage(TheImage, _currentFrame, _animationLevel, _player, _orientation, ForceFullTile);
            _currentFrame++;
            // Frames advance every 0.05 seconds, which is 20 per second, unaffected by
            // Time.timeScale.
            _nextFrameTime = Time.unscaledTime + (0.05f);

            if (_currentFrame > _currentSet.EndFrame)
            {
                if(_animationLevel == Skin.SpriteLevel.Idle || _animationLevel == Skin.SpriteLevel.Basic)
                {
                    // Idle and Basic pause a further 1 to 4 seconds before a randomly chosen range
                    // starts. Other levels stop here, leaving their EndFrame on screen.
                    _nextFrameTime += 1f + ((float)_rand.NextDouble() * 3);
                    _currentSet = _animationSets[_rand.Next(_animationSets.Length)];
                }
                else
                {
                    _nextFrameTime = float.MaxValue;
                }
                _currentFrame = _currentSet.StartFrame;
            }
        }
    }

    internal void SetCharacteristics(Skin.SpriteLevel level, TriangleOrientation orientation, Skin.Player player)
    {
        // A fresh material copy is made only when the orientation changes.
        if (_orientation != orientation)
        {
            _orientation = orientation;
            var mask = _orientation == TriangleOrientation.Up ? MaskUp : MaskDown;
            TheImage.material = UnityEngine.Object.Instantiate(mask);
        }
        _player = player;
        SetAnimationLevel(level);

        // Unscaled delta time is normally below the elapsed unscaled time, so drawing resumes on
        // the next Update and replaces any Idle delay that SetAnimationLevel has just set.
        _nextFrameTime = Time.unscaledDeltaTime;
    }

    internal void setAlpha(float d)
    {
        var c = TheImage.color;
        c.a = d;
        TheImage.color = c;

        TheImage.material.SetColor("_Color", c);
    }

    public void Init(Skin skin, Skin.Player player = Skin.Player.White, bool forceFullTile = false, TriangleOrientation orientation = TriangleOrientation.Up)
    {
        ForceFullTile = forceFullTile;
        MySkin = skin;
        _player = player;
        _orientation = orientation;
        SetAnimationLevel(Skin.SpriteLevel.Basic);
        MySkin.PopulateRawImage(TheImage, _currentFrame, _animationLevel, _player, _orientation, ForceFullTile);
        var mask = _orientation == TriangleOrientation.Up ? MaskUp : MaskDown;
        TheImage.material = UnityEngine.Object.Instantiate(mask);
    }

    public void OnMouseUp()
    {
        if (_mouseHere)
        {
            // When dragging is allowed, a press counts as a click only if the summed drag distance
            // stayed at 5 or less.
            if (!CanDrag
                || _totalMouseDisplacement <= 5)
            {
                OnClick.Invoke();
            }
        }
    }

    public void OnMouseEnter()
    {
        _mouseHere = true;
    }

    public void OnMouseDown()
    {
        _firstMousePosition = Input.mousePosition;
        _totalMouseDisplacement = 0;
    }

    public void OnMouseDrag()
    {
        // Each drag frame adds the distance from the press point, not the step since the last
        // frame. Holding 3 pixels away for two frames already totals 6 and cancels the click.
        float dt = (Input.mousePosition - _firstMousePosition).magnitude;

        if (dt >= 1f)
            _totalMouseDisplacement += dt;
    }

    public void OnMouseExit()
    {
        _mouseHere = false;
    }

    public void SetAnimationLevel(Skin.SpriteLevel level)
    {
        _animationLevel = level;
        _animationSets = MySkin.GetAnimationSets(level);
        _currentSet = _animationSets[_rand.Next(_animationSets.Length)];
        _currentFrame = _currentSet.StartFrame;
        _nextFrameTime = Time.unscaledTime;
        if(level == Skin.SpriteLevel.Idle)
        {
            // Idle also gets a random start delay of up to 5 seconds.
            _nextFrameTime += (float)_rand.NextDouble() * 5;
        }
    }

}
