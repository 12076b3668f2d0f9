/*
 * Drag-and-drop puzzle piece that uses sorting orders to show its state: startOrderInLayer while
 * resting or after a cancel, two above that while held, and endOrderInLayer once placed. In every
 * state the stroke is drawn one order below the sprite. Starting a drag divides the scale by
 * scale; with 0.75, a scale of 1 becomes about 1.333. A drop outside the target multiplies the
 * scale back to 1, while a drop on the target snaps the piece there, keeps the enlarged scale and
 * calls Complete.
 */
using UnityEngine;
using TouchScript.Gestures;

public class PuzzlesPieceDragAndDrop : DragAndDrop 
{
    public SpriteRenderer   stroke;

    [Header("Sounds")]
    public AudioClip        soundCancel;

    [Header("Puzzles Piece Drag'n'Drop")]
    public float        scale = 0.75f;
    public int          startOrderInLayer = 13;
    public int          endOrderInLayer = 11;
    private int         orderSetted;
    private int         orderCanceled;
    private int         orderTook;

    protected void Awake()
    {
        base.Awake();

        orderSetted = endOrderInLayer;
        orderCanceled = startOrderInLayer;
        // The offset of 2 keeps a held piece above resting pieces and above their strokes at one
        // order lower.
        orderTook = startOrderInLayer+2;
        SpriteRenderer CurrentSprite = GetComponent<SpriteRenderer>();
        CurrentSprite.sortingOrder = orderCanceled;
        stroke.sortingOrder = CurrentSprite.sortingOrder - 1;
    }

    public override bool DragnDropStarted()
    {
        SpriteRenderer CurrentSprite = GetComponent<SpriteRenderer>();
        CurrentSprite.sortingOrder = orderTook;
        stroke.sortingOrder = CurrentSprite.sortingOrder - 1;
        Sound.Instance.Play(soundStartDrag, 1f);
        transform.localScale /= scale;
        return true;
    }
    public override bool DragnDropCanceled()
    {
        // Both branches return false, whether the piece lands on its target or not.
        if(targetPositionTest(transform.position))
        {
            SpriteRenderer CurrentSprite = GetComponent<SpriteRenderer>();
            CurrentSprite.sortingOrder = orderSetted;
            stroke.sortingOrder = CurrentSprite.sortingOrder - 1;
            transform.position = targetPosition.transform.position;
            Complete();
        }
        else
        {
            SpriteRenderer CurrentSprite = GetComponent<SpriteRenderer>();
            CurrentSprite.sortingOrder = orderCanceled;
            stroke.sortingOrder = CurrentSprite.sortingOrder - 1;
            Sound.Instance.Play(soundCancel, 1f);
            transform.localScale *= scale;
        }
        return false;
    }
    public override bool DragnDropCompleted()
    {
        return false;
    }
}
