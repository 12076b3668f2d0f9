using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one CutsceneDesc stage by stage; a stage may send a message to a named object and then
/// wait for a frame, a tap, a time, or other acts to report back.
/// </summary>
public class CutscenePlayerLocal : MonoBehaviour {
  public System.Action callBackAllActsComplete;
  public Goal goal;
  /// <summary>
  /// When set, Play disables gameplay through the pause button and completion re-enables it; only
  /// the global subclass sets it.
  /// </summary>
  [NonSerialized]
  // Используется для того, чтобы подключить к "квадратной" синемашине. Используется для паузы.
  protected bool isGlobal;
  List<string> waitForTags = new List<string>();
  // Public
  public bool IsPlaying { get { return (this.cutscene != null); } }
  public CutsceneDesc Cutscene { get { return this.cutscene; } }
  // Start playing of cutscene
  public void Play(CutsceneDesc cutscene, bool fastForward = false) {
    this.isFastForward = fastForward;
    this.cutscene = cutscene;
    this.stageIndex = 0;
    this.iteration = CutsceneDesc.StageIteration.DontWait;
    this.waitForTags.Clear();
    this.pauseButton = GameObject.Find("Pause Button").GetComponent<PauseButton>();
    if (this.isGlobal) {
      this.pauseButton.SetEnabledGameplay(false);
    }
    // From the beginning enable to fast forward
    // Выполняем действия пока явно не попросят подождать. Рассчитано на обработку по входу информации касаний мыши.
    while (this.isFastForward) {
      this.DoStep();
    }
    if (this.goal != null) {
      goal.Hide();
    }
  }

  // Called from gameWindow, when clicked
  public void OnClicked() {
    if (this.isFastForward) {
      return;
    }
    this.isClicked = true;
  }
  // Private methods

  private void DoStep() {
    // A tap is consumed on every step, even when no stage waits for one, so a stale tap never
    // skips a later wait.
    bool goToNextStage = this.isClicked || this.isFastForward;
    this.isClicked = false;
    if (!this.IsPlaying) {
      return;
    }
    // First switch: release frame, tap and act waits; a tap also ends WaitForSecOrTap before its
    // timer.
    switch (this.iteration) {
    case CutsceneDesc.StageIteration.WaitForFrame: {  // skip one frame
      this.iteration = CutsceneDesc.StageIteration.DontWait;
      break;
    }
    case CutsceneDesc.StageIteration.WaitForTap:
    case CutsceneDesc.StageIteration.WaitForSecOrTap: {
      if (goToNextStage) {
        this.iteration = CutsceneDesc.StageIteration.DontWait;
      }
      break;
    }
    case CutsceneDesc.StageIteration.WaitForAct: {
      if (this.waitForTags.Count == 0) {
        this.iteration = CutsceneDesc.StageIteration.DontWait;
      }
      break;
    }
    }

    // Second switch: time-based waits end once Time.time passes the deadline set when the stage
    // started.
    switch (this.iteration) {
    case CutsceneDesc.StageIteration.WaitForSec:
    case CutsceneDesc.StageIteration.WaitForSecOrTap: {
      if (Time.time > this.waitForTime) {
        this.iteration = CutsceneDesc.StageIteration.DontWait;
      }
      break;
    }
    }
    // Runs stages back to back until one asks to wait or the list ends.
    while ((this.iteration == CutsceneDesc.StageIteration.DontWait) && (this.stageIndex < this.cutscene.Stages.Count)) {
      var stage = this.cutscene.Stages[this.stageIndex];
      this.stageIndex++;
      // try to send a massage
      if (!string.IsNullOrEmpty(stage.Tag)) {
        // The reserved tag "Game" is handled here instead of being sent to an object; "Achieve"
        // takes the achievement number from the stage string.
        if ("Game" == stage.Tag) {
          switch (stage.Act) {
            case "Achieve":
                    int achievementIndex = -1;
                    bool isCorrect = int.TryParse(stage.String, out achievementIndex);
                    if (isCorrect) {
                  AchievementsManager.DoAchievement((AchievementsManager.Achievement)achievementIndex);
                    } else {
                    Debug.LogErrorFormat("Achievement index '{0}' is not recognise", stage.String);
                    }
              // Skips the message send and the wait setup below, so an "Achieve" stage never
              // waits.
              continue;
            default:
              Debug.LogErrorFormat("Command '{0}' for Game not found", stage.Act);
              break;
          }
        }
        // An unknown Game command falls through here and is looked up as an object named "Game".
        var go = GameObject.Find(stage.Tag);
        if (null == go) {
          Debug.LogError(string.Format("Object '{0}' not found", stage.Tag));
        } else {
          go.SendMessage(stage.Act, new EventArgs(stage, isFastForward));
        }
      }
      else {
        if (CutsceneDesc.StageIteration.WaitForAct == stage.Iteration) {
          // т.к. тэга нет то выйти из цикла получения сообщений, обработать ситуацию и вернуться в цикл ниже для обработки ожидания.
          Debug.LogError("Empty act wait for act");
        }
      }
      // In fast forward no stage waits, so the whole list runs in one call.
      if (this.isFastForward) {
        this.iteration = CutsceneDesc.StageIteration.DontWait;
        continue;
      }

      this.iteration = stage.Iteration;

      switch (this.iteration) {
      case CutsceneDesc.StageIteration.WaitForAct: {
        // OnActEnded removes this tag; until every added tag is removed the WaitForAct wait does
        // not end.
        this.waitForTags.Add(stage.Tag);
        break;
      }
      case CutsceneDesc.StageIteration.WaitForSec:
      case CutsceneDesc.StageIteration.WaitForSecOrTap: {
        this.waitForTime = Time.time + stage.Duration;
        break;
      }
      }
    }
    // All cutscene stages are done, but we haven't complete the cutscene yet
    if (this.stageIndex == this.cutscene.Stages.Count) {
      if (this.iteration == CutsceneDesc.StageIteration.DontWait) {
        var comleted = this.cutscene;
        // The outer check already guarantees this, so the cutscene is always cleared here.
        if (this.stageIndex == this.cutscene.Stages.Count) {
          // Cleared before the callbacks so IsPlaying reads false inside them and a new cutscene
          // can be started from them.
          this.cutscene = null;   // редкое место, когда это хотят узнать после проверки, что все ок.
          if (this.isGlobal) {
            this.pauseButton.SetEnabledGameplay(true);
          }

          // Table of Act complete
          if (this.callBackAllActsComplete != null) {
            this.callBackAllActsComplete();
          }
        }
        // Called on the saved reference because the field is already null.
        comleted.Complete();
        this.isFastForward = false; // выйти из цикла isFastForward в Play, если таковой вообще был.
      }
    }
  }

  private void Update() {
    // Fast forward is driven entirely by the loop in Play.
    if (this.isFastForward)
      return;

    this.DoStep();
  }

  /// <summary>
  /// Removes one occurrence per call; a tag added twice needs two calls.
  /// </summary>
  public void OnActEnded(string tag) {
    this.waitForTags.Remove(tag);
  }

  CutsceneDesc cutscene;
  int stageIndex;
  CutsceneDesc.StageIteration iteration = CutsceneDesc.StageIteration.DontWait;
  float waitForTime;
  bool isClicked = false;
  PauseButton pauseButton;
  bool isFastForward;
}
