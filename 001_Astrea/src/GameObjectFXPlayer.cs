using UnityEngine;

/// <summary>
/// Plays a GameObject motion effect (enable, disable, ...) over its target objects.
/// </summary>
public class GameObjectFXPlayer : BaseFXPlayer<GameObject, BaseGameObjectFX>
{
}
