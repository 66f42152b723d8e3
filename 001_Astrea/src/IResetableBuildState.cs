/*
 * Internal single-callback contract for restoring an object to its build state.
 */
using UnityEngine;

internal interface IResetableBuildState
{
    void OnResetToBuildState();
}
