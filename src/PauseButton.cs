/*
 * Toggles pause: it shows the curtain, sets timeScale to 0 or 1, and divides or multiplies the
 * Conductor volume by 3. On pause it saves the gameplay input state, meaning the collider, the
 * goal block and the cursor, and it restores that state on resume. SetEnabledGameplay enables the
 * blocking collider, blocks the goal and the help button, and sets the cursor, all together.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour {
  public Image pauseCurtain;
  public Collider2D pauseCollider;
  public Goal goal;
  public Button HelpButton;

  Conductor conductor;
  private bool onPause;
  private bool pauseColliderEnabled;
  private bool goalBlock;
  private CustomCursor.CursorState cursorState;

  void Awake() {
    this.conductor = GameObject.Find("Conductor").GetComponent<Conductor>();
    // Pretending to be paused and then toggling leaves the game running at full volume after the
    // first call.
    this.onPause = true;
    this.OnClicked();
  }

  public void OnClicked() {
    if (this.onPause) {
      this.pauseCurtain.enabled = false;
      this.SetEnabledGameplayPause(true);
      Time.timeScale = 1.0f;
      this.onPause = false;
      conductor.Volume *= 3f;
    } else {
      this.pauseCurtain.enabled = true;
      this.SetEnabledGameplayPause(false);
      Time.timeScale = 0f;
      this.onPause = true;
      conductor.Volume /= 3f;
    }
  }

  public void SetFullscreenGameplay(bool value) {
    if (value) {
      goal.SetBlock(true);
      this.HelpButton.interactable = false;
    } else {
      goal.SetBlock(false);
      this.HelpButton.interactable = true;
    }
  }
  
  public void SetEnabledGameplay(bool value) {
    if (value) {
      this.pauseCollider.enabled = false;
      this.SetFullscreenGameplay(!value);
      CustomCursor.SetState(CustomCursor.CursorState.Usual);
    } else {
      this.pauseCollider.enabled = true;
      this.SetFullscreenGameplay(!value);
      CustomCursor.SetState(CustomCursor.CursorState.Uninteractive);
    }
  }

  public bool IsEnabledGameplay {
    get { return !this.pauseCollider.enabled; }
  }

  private void SetEnabledGameplayPause(bool value) {
    if (value) {
      this.SetEnabledGameplay(!this.pauseColliderEnabled);
      goal.SetBlock(this.goalBlock);
      CustomCursor.SetState(this.cursorState);
    } else {
      // A snapshot is taken before blocking, so resuming restores whatever input state a cutscene
      // had set.
      this.pauseColliderEnabled = !this.IsEnabledGameplay;
      this.cursorState = CustomCursor.GetState();
      this.goalBlock = goal.IsBlock();
      this.SetEnabledGameplay(false);
      CustomCursor.SetState(CustomCursor.CursorState.Usual);
    }
  }
}
