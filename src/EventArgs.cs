/// <summary>
/// Copies one cutscene stage's parameters for the act handling it, such as Conductor; Notify is
/// true when the stage waits for the act, and fastForward marks skipping.
/// </summary>
public class EventArgs
{
    public string String;
    public string Sound;
    public float Time;
    public int TextID;
    public UnityEngine.Vector2 Vector;
    public bool Notify;

    public bool fastForward;

    public EventArgs(CutsceneDesc.Stage stage, bool fastForward = false)
    {
        this.String = stage.String;
        this.Sound = stage.Sound;
        this.Time = stage.Time;
        this.TextID = stage.LocalizationTextID;
        this.Vector = stage.Vector;
        this.Notify = stage.Iteration == CutsceneDesc.StageIteration.WaitForAct;
        this.fastForward = fastForward;
    }
}
