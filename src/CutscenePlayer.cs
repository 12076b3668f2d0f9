/*
 * A global CutscenePlayerLocal: the most recently awakened instance is exposed as Instance and
 * marked isGlobal.
 */
using UnityEngine;

public class CutscenePlayer : CutscenePlayerLocal {
  static CutscenePlayerLocal instance;

  protected void Awake() {
    CutscenePlayer.instance = this;
    this.isGlobal = true;
  }

  // Global instance
  public static CutscenePlayerLocal Instance {
    get { return CutscenePlayer.instance; }
  }
}
