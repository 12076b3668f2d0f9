/*
 * Exposes Character's Say and ShutUp as Print and Clear.
 */
using UnityEngine;

public class TextCutscene : Character 
{
    public void Print(EventArgs args)
    {
        Say(args);
    }

    public void Clear(EventArgs args)
    {
        ShutUp(args);
    }
}
