/*
 * Plays every entry in actions when this gameplay plays, and completes once all of them reach
 * Status.Complete.
 */
using UnityEngine;


public class NecessaryGameplay : Gameplay
{
    [Header("Necessary Gameplay")]
    public Gameplay[]       actions;
    
    public override void onPlay()
    {
        base.onPlay();
        if(actions!=null)
        for(int i = 0, n = actions.Length; i<n; i++)
        {
            Gameplay action = actions[i];
            // Each action receives this object's name and the name of NecessaryActComplete, the
            // method that rechecks every action's status.
            action.Play(this.name, "NecessaryActComplete", isFastForward);        
        }
    }
    public void NecessaryActComplete()
    {
        bool thatsAll = true;
        for(int i = 0, n = actions.Length; i<n; i++)
        {
            Gameplay action = actions[i];
            if(action.GameplayStatus!=Status.Complete)
            {
                thatsAll = false;
                break;
            }
        }

        // Subclasses can override onNecessaryActComplete to change whether the result leads to
        // Complete.
        if(onNecessaryActComplete(thatsAll))
            Complete();
    }
    public virtual bool onNecessaryActComplete(bool thatsAll)
    {
        return thatsAll;
    }
}
