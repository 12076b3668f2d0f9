/*
 * Runs a tap-to-order puzzle. Each tap on a part adds it to selectedParts until the array is full.
 * The selected parts then animate to their slots, and their sequence is compared with
 * rightSequence. A correct order unblocks the Goal and plays the encore, then the puzzle vanishes.
 * A wrong order shows the parts as wrong, waits for one MoveFromFinish call per part and restarts.
 * Setting indexCurrent to int.MaxValue locks out taps, and the string arguments passed to
 * StandardAnimations and IAct.Play name methods of this class.
 */
using UnityEngine;
using System;

public struct Grid
{
    public int X;
    public int Y;
    public Grid(int x, int y)
    {
        X = x;
        Y = y;
    }
}

public class PuzzleRoad : Gameplay
{
    [Header("Puzzle Road")]
    public UnityEngine.Object foreword;
    public UnityEngine.Object encore;
    public GameObject coastLeft;
    public GameObject coastRight;

    [Header("Sounds")]
    public AudioClip        soundFail;
    public AudioClip        soundPartTap;

    /// <summary>
    /// Count of parts chosen so far, or int.MaxValue while taps are locked.
    /// </summary>
    private int indexCurrent;
    public float partsSpeedTo = 3f;
    public float partsSpeedFrom = 5f;
    /// <summary>
    /// Sized in Awake to rightSequence.Length, so that length is the number of taps per attempt.
    /// </summary>
    private PuzzleRoadPart[] selectedParts;
    /// <summary>
    /// Indexed in step with selectedParts, so it needs at least rightSequence.Length entries.
    /// </summary>
    public PuzzleRoadPosition[]    positions;
    public PuzzleRoadPart[]        parts;
    public PuzzleRoadPart[]        rightSequence;
    private int countMoveToFinish;
    private int countShowWrong;

    public override void onPlay()
    {
        if(isFastForward)
            Complete();            
        else
        {
            gameObject.SetActive(true);

            foreach(PuzzleRoadPart part in parts)
            {
                part.puzzleRoad = this;
            }
            for(int i = 0; i<parts.Length; i++)
            {
                parts[i].indexPart = i;
                parts[i].speedTo = partsSpeedTo;
                parts[i].speedFrom = partsSpeedFrom;
            }
            
            // ResetPuzzle sets indexCurrent to 0, so the next line must come after it to keep taps
            // locked until ForewordComplete.
            ResetPuzzle();
            indexCurrent = int.MaxValue;
            StandardAnimations.DoAppearance(this.gameObject, 1f, "AppearanceFinish", false);
        }
    }
    public void AppearanceFinish()
    {
        if(foreword!=null)
        {
            IAct act = ActFunctions.ConvertObject(foreword);
            if(act!=null)
            {
                act.Play(this.name, "ForewordComplete", false);
            }
        }
        else
            ForewordComplete();
    }
    public void ForewordComplete()
    {
        PauseButton pausebutton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
        pausebutton.SetFullscreenGameplay(true);
        // Unlocks tapping only once the intro act has finished.
        indexCurrent = 0;
    }
    public void EncoreComplete()
    {
        StandardAnimations.DoVanishing(this.gameObject, 1f, "Complete", false);
        PauseButton pausebutton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
        pausebutton.SetFullscreenGameplay(false);
    }
    public override void onComplete()
    {
        this.gameObject.SetActive(false);
    }

    protected void ResetPuzzle()
    {
        foreach(PuzzleRoadPart part in parts)
        {
            part.Reset();
        }
        indexCurrent = 0;
    }
    public void TestParts()
    {
        bool answer = true;
        // indexCurrent equals selectedParts.Length here, because MoveToFinish only calls this
        // after the array is full. For example, rightSequence A,B,C tapped as A,C,B fails at i =
        // 1.
        for(int i = 0; i<indexCurrent; i++)
        {
            if(selectedParts[i]!=rightSequence[i])
                answer = false;
        }

        if(answer)
        {
            Sound.Instance.Play(completeSound, 1f);

            // isPlayComplete and completeSound are declared outside this class.
            isPlayComplete = false;
            for(int i = 0; i<indexCurrent; i++)
                selectedParts[i].ShowRight();
            GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);

            if(encore!=null)
            {
                IAct act = ActFunctions.ConvertObject(encore);
                if(act!=null)
                {
                    act.Play(this.name, "EncoreComplete", false);
                }
            }
            else
                EncoreComplete();
        }
        else
        {
            Sound.Instance.Play(soundFail, 1f);
            countShowWrong = 0;
            for(int i = 0; i<indexCurrent; i++)
                selectedParts[i].ShowWrong();
            // Locks taps while the wrong parts move back, and MoveFromFinish restores play.
            indexCurrent = int.MaxValue;
        }
    }
    public bool SelectPuzzlePart(PuzzleRoadPart part)
    {
        bool answer = false;
        // This is false while locked (int.MaxValue) or once all slots are filled.
        if(indexCurrent<selectedParts.Length)
        {
            answer = true;        
            // A part already chosen in this attempt is rejected, and the method returns false for
            // it.
            for(int i = 0; i<indexCurrent; i++)
            {
                if(selectedParts[i]==part)
                    answer = false; 
            }
                  
            if(answer)
            {
                Sound.Instance.Play(soundPartTap, 1f);
                                
                selectedParts[indexCurrent] = part;                
                indexCurrent ++;

                if(indexCurrent==selectedParts.Length)
                {
                    countMoveToFinish = 0;
                    // Each part's move reports back through MoveToFinish, and the comparison waits
                    // for all of them.
                    for(int i = 0; i<indexCurrent; i++)
                        StandardAnimations.DoMoveFromToTime(selectedParts[i].gameObject, selectedParts[i].transform.localPosition, positions[i].transform.localPosition, partsSpeedTo, this.gameObject, "MoveToFinish", false);
                }
            }
        }
        return answer;
    }
    public void MoveToFinish()
    {
        countMoveToFinish ++;
        // Runs TestParts only on the call matching the last part's arrival.
        if(countMoveToFinish==selectedParts.Length)
            TestParts();
    }
    public void MoveFromFinish()
    {
        countShowWrong ++;
        // ResetPuzzle runs only after every selected part has reported back.
        if(countShowWrong==selectedParts.Length)
            ResetPuzzle();
    }

    protected void Awake()
    {
        base.Awake();
        // Stays hidden until onPlay activates it.
        gameObject.SetActive(false);
        selectedParts = new PuzzleRoadPart[rightSequence.Length];
    }
}
