/*
 * Fades a puzzle in and out by changing renderer alpha, and ties its finish to the completion of
 * its necessary acts. Awake hides every child renderer and the holder. onPlay switches to
 * fullscreen, shows the holder and fades in, and only then blocks the Goal. When the base class
 * reports all necessary acts done, an optional encore runs first, and EncoreComplete then calls
 * Complete. onComplete unblocks the Goal and fades out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PuzzlesGameplay : NecessaryGameplay
{
    [Header("Puzzles Gameplay")]
    public UnityEngine.Object encore;
    public GameObject   holder;

    [Header("Sounds")]
    public AudioClip    audioCompleteAllPieces;
    /// <summary>
    /// Fade duration in seconds, because each frame adds Time.deltaTime / time to the fade factor.
    /// </summary>
    public float        time = 1f;

    protected void Awake()
    {
        base.Awake();

        Renderer[] children = GetComponentsInChildren<Renderer>();
        for(int i = 0, n = children.Length; i<n; i++)
        {
            Renderer child = children[i];
            // Starts fully transparent so that Appearance can raise alpha from 0.
            child.material.color = new Color(child.material.color.r, child.material.color.g, child.material.color.b, 0f);
        }
        for(int i = 0, n = children.Length; i<n; i++)
        {
            Renderer child = children[i];
            child.enabled = false;
        }

        holder.SetActive(false);
    }

    public override void onPlay()
    {
        if(isFastForward)
            Complete();            
        else
        {
            PauseButton pausebutton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
            pausebutton.SetFullscreenGameplay(true);

            holder.SetActive(true);

            base.onPlay();
            StartCoroutine(Appearance());
        }
    }
    public override bool onNecessaryActComplete(bool thatsAll)
    {
        if(base.onNecessaryActComplete(thatsAll))
        {
            Sound.Instance.Play(audioCompleteAllPieces, 1f);

            if(encore!=null)
            {
                IAct act = ActFunctions.ConvertObject(encore);
                if(act!=null)
                {
                    act.Play(this.name, "EncoreComplete", false);
                    // Returning false here leaves completion to EncoreComplete after the encore
                    // finishes.
                    return false;
                }
            }
            return true;
        }
        return false;
    }
    public void EncoreComplete()
    {
        PauseButton pausebutton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
        pausebutton.SetFullscreenGameplay(false);

        holder.SetActive(false);
        Complete();
    }
    public override void onComplete()
    {
        GameObject.Find("Goal").GetComponent<Goal>().SetBlock(false);
        StartCoroutine(Vanishing());

        base.onComplete();
    }

    private IEnumerator Appearance()
    {
        float t = 0f;

        // The renderers are fetched again because Awake only keeps them in a local array.
        Renderer[] children = GetComponentsInChildren<Renderer>();
        for(int i = 0, n = children.Length; i<n; i++)
        {
            Renderer child = children[i];
            child.enabled = true;
        }

        while(t<1f)
        {
            for(int i = 0, n = children.Length; i<n; i++)
            {
                Renderer child = children[i];
                child.material.color = new Color(child.material.color.r, child.material.color.g, child.material.color.b, Mathf.Lerp(0f, 1f, t));
            }
            // With time = 2, t reaches 1 after about 2 seconds at any frame rate.
            t += Time.deltaTime/time;
            yield return null;
        }

        // The Goal is blocked only after the fade-in loop ends.
        GameObject.Find("Goal").GetComponent<Goal>().SetBlock(true);
    }
    private IEnumerator Vanishing()
    {
        float t = 1f;
        Renderer[] children = GetComponentsInChildren<Renderer>();
        while(0f<t)
        {
            for(int i = 0, n = children.Length; i<n; i++)
            {
                Renderer child = children[i];
                child.material.color = new Color(child.material.color.r, child.material.color.g, child.material.color.b, Mathf.Lerp(0f, 1f, t));
            }
            t -= Time.deltaTime/time;
            yield return null;
        }
        // Renderers are disabled after the fade so that hidden parts stop drawing entirely.
        for(int i = 0, n = children.Length; i<n; i++)
        {
            Renderer child = children[i];
            child.enabled = false;
        }
    }
}
