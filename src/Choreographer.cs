/*
 * Keeps a set of figure objects keyed by GameObject name, with at most one shown at a time. Awake
 * indexes and hides them all, then shows "Idle". Make switches to the named figure and restarts
 * its GAF clip unless it is a loop already on screen. It returns the clip's remaining seconds, or
 * -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Choreographer : MonoBehaviour
{
    public GameObject[] figures;

    private Dictionary<string, GameObject> figuresDict = new Dictionary<string, GameObject>();
    private GameObject figureCurrent;

    protected void Awake()
    {
        for (int i = 0, count = figures.Length; i < count; i++)
        {
            // Two figures with the same name make Dictionary.Add throw.
            figuresDict.Add(figures[i].name, figures[i]);
            figures[i].SetActive(false);
        }

        Make("Idle");
    }

    public float Make(string name, bool fastForward = false)
    {
        float time = -1f;
        GameObject figureObject = null;

        if (IsCanMake(name))
        {
            figureObject = figuresDict[name];
        }

        // An unknown name still hides the current figure, although figureCurrent keeps pointing at
        // it.
        if (figureCurrent != null && figureCurrent != figureObject)
        {
            figureCurrent.SetActive(false);
        }

        if (figureObject != null)
        {
            figureCurrent = figureObject;
            var figureMovieClip = figureCurrent.GetComponent<GAF.Core.GAFMovieClip>();

            if (figureMovieClip != null)
            {
                uint frame = fastForward ? figureMovieClip.currentSequence.endFrame : figureMovieClip.currentSequence.startFrame;

                // A looping figure already visible keeps playing, so calling Make again with its
                // name does not make it jump back.
                if (figureMovieClip.getAnimationWrapMode() != GAF.Core.GAFWrapMode.Loop || !figureCurrent.activeInHierarchy)
                {
                    figureMovieClip.gotoAndPlay(frame);
                    figureCurrent.SetActive(true);
                }

                // With endFrame 60, startFrame 0 and targetFPS 30 this gives 2 s; fastForward
                // gives 0. Figures without a clip return -1.
                time = (float)(figureMovieClip.currentSequence.endFrame - frame) / figureMovieClip.settings.targetFPS;
            }
            else
            {
                figureCurrent.SetActive(true);
            }
        }
        else
        {
            Debug.LogWarning(string.Format("Choreographer can't make '{0}'", name));
        }

        return time;
    }

    public bool IsCanMake(string name)
    {
        return figuresDict.ContainsKey(name);
    }
}
