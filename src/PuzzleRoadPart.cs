/*
 * Tappable piece of a road puzzle that asks puzzleRoad for permission before it becomes selected.
 * Selecting fades the highlight in, while deselecting fades it out and ends in HighlightOff.
 * ShowRight deselects and scales the piece. ShowWrong deselects, vibrates the piece and then moves
 * it back to the start position recorded in Awake, reporting MoveFromFinish to puzzleRoad. Reset
 * returns the piece to that start position and replays it.
 */
using UnityEngine;
using System;

public class PuzzleRoadPart : Tap 
{
    [Header("Puzzle Road Part")]
    public int indexPart;
    public SpriteRenderer       highlight;
    public PuzzleRoad           puzzleRoad;
    private Vector3             positionStart;
    private Collider2D          puzzleCollider; 
    public float speedTo = 1f;
    public float speedFrom = 2f;
    private bool                isSelectFlag;

    public bool IsSelect()
    {
        return isSelectFlag;
    }

    public void SetSelect(bool value)
    {
        isSelectFlag = value;
        if(value)
        {
            highlight.enabled = true;
            StandardAnimations.DoChangeAlpha(highlight, 0.1f, 0f, 1f);
        }
        else
        {
            StandardAnimations.DoVanishing(highlight.gameObject, 0.1f, this.gameObject, "HighlightOff");
        }
        // This call runs for both selection and deselection, after isSelectFlag has already
        // changed.
        puzzleRoad.SelectPuzzlePart(this);
    }

    public override void OnTapped(object obj, System.EventArgs e)
    {
        // Taps on an already selected part are ignored; otherwise the bool returned by
        // SelectPuzzlePart decides whether selection goes ahead.
        if(!IsSelect())
            if(puzzleRoad.SelectPuzzlePart(this))
            {
                SetSelect(true);
                highlight.enabled = true;
            }
    }
    public void HighlightOff()
    {
        highlight.enabled = false;
        Renderer render = highlight.GetComponent<Renderer>();
        if(render!=null)
            render.material.color =new Color(render.material.color.r, render.material.color.g, render.material.color.b, 1f);
    }

    public void Reset()
    {        
        transform.localPosition = positionStart;
        puzzleCollider.enabled = true;
        ResetState();
        Play(null, null, false);
    }
    
    protected void Awake()
    {
        base.Awake();
        
        puzzleCollider = GetComponent<Collider2D>();
        // The start position is captured before any movement, so Reset and
        // ShowWrongVibrationFinish return to it.
        positionStart = transform.localPosition; 
        isSelectFlag = false;
        HighlightOff();
    }

    public void ShowRight()
    {
        SetSelect(false);
        DoScale();
    }
    public void ShowWrong()
    {
        SetSelect(false);
        StandardAnimations.DoVibration(this.gameObject, "ShowWrongVibrationFinish", false);
    }
    public void ShowWrongVibrationFinish()
    {
        // speedTo is passed as the duration argument, and MoveFromFinish is invoked on
        // puzzleRoad's object, not on this one.
        StandardAnimations.DoMoveFromToTime(this.gameObject, transform.localPosition, positionStart, speedTo, puzzleRoad.gameObject, "MoveFromFinish", false);
    }    
}
