using System.Collections.Generic;
using UnityEngine;
using System;

namespace Astrea.GameStates
{
  /// <summary>
  /// Base class for battle-phase actions. Because it is a shared ScriptableObject asset, per-battle
  /// state lives in fields that are not serialized.
  /// </summary>
  public abstract class Action : ScriptableObject
  {
    /// <summary>
    /// These lists are not serialized, so targets set at runtime are never saved into the asset.
    /// </summary>
    [NonSerialized] protected List<GameObject> actionTargets = new List<GameObject>();
    [NonSerialized] protected List<GameObject> actionHighlightTargets = new List<GameObject>();

    protected ActionInstance actionInstance
    {
      get { return ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance; }
    }

    protected InputManager inputManager
    {
      get { return ReferenceSingleton<InputManager>.Instance; }
    }

    public abstract void Execute(float d);

    /// <summary>
    /// Input lists are cleared both when the state starts and when it ends, so no stale zoom or
    /// target entries carry over between states.
    /// </summary>
    public virtual void OnStartState()
    {
      ClearZoomableAndTargetVerticalLists();
    }

    private void ClearZoomableAndTargetVerticalLists()
    {
      inputManager.ClearZoomableInstanceVerticalList();
      inputManager.ClearTargetInstanceVerticalList();
    }

    public virtual void OnEndState()
    {
      ClearZoomableAndTargetVerticalLists();
    }

    public void SetActionTargets(List<GameObject> actionTargets)
    {
      // Keeps the caller's list itself, not a copy, so later changes the caller makes to it show
      // up here.
      this.actionTargets = actionTargets;
    }

    public void SetActionHighlightTargets(List<GameObject> actionHighlightTargets)
    {
      this.actionHighlightTargets = actionHighlightTargets;
    }

    public virtual void ActionCasted()
    {
      ReferenceSingleton<BattleHandler>.Instance.ActionCasted();
    }

    public void BeforeActionCasted()
    {
      ReferenceSingleton<BattleHandler>.Instance.BeforeActionCasted();
    }
  }
}
