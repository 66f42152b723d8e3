/*
 * A project asset that holds a debug flag, made from the Debug menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Debug/Player Debug")]
public class PlayerDebug : ScriptableObject
{
    public bool invincible;
}
