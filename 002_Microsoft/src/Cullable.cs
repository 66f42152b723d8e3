/*
 * Shows or hides its own GameObject when CullingManager reports a visibility change, and draws
 * that manager's bounding sphere for it when selected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Cullable : MonoBehaviour
{
    private static readonly AGLog<Cullable> Log = new AGLog<Cullable>();

    private Renderer _renderer;

    private void Awake()
    {
        _renderer = gameObject.GetComponent<Renderer>();

        if (_renderer == null)
        {
            Log.Debug("obj:" + gameObject.name + " with empty Renderer");
        }
    }

    public void ToggleVisibility(bool isVisible)
    {
        // Objects without a Renderer, such as light-only ones, are never deactivated.
        if (_renderer)
        {
            gameObject.SetActive(isVisible);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        var sphere = AGSingletonMonoBehaviour<CullingManager>.Instance.GetBoundingSphere(this);
        // The radius is scaled by 1.01 so this magenta sphere draws just outside CullingManager's
        // yellow one for the same object.
        Gizmos.DrawWireSphere(sphere.position, sphere.radius * 1.01f);
    }
}
