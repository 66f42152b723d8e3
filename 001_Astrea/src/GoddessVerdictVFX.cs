/*
 * Whenever the object is enabled, pins the ray glow to a fixed configured Y position, applied a
 * frame later.
 */
using UnityEngine;

public class GoddessVerdictVFX : MonoBehaviour
{

    [SerializeField] private Transform rayGlow;
    [SerializeField] private float rayGlowFixedHeight;

    private void OnEnable()
    {
        InvokeAlternatives.InvokeAfterFrame(this, () =>
        {
            rayGlow.SetYPosition(rayGlowFixedHeight);
        });
    }
}
