/*
 * Every frame, in edit mode as well, reads the renderer's current property block and writes
 * projection width, height and an orthographic flag (1 or 0) back into it. Other per-renderer
 * overrides are kept.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class BPerspectiveProperties : MonoBehaviour
{
    public bool Ortographic;
    public float ProjectionWidth = 1f;
    public float ProjectionHeigth = 1f;

    private Renderer R;

    private MaterialPropertyBlock MPB;

    void Start()
    {
        R = GetComponent<Renderer>();
        MPB = new MaterialPropertyBlock();
    }

    void Update()
    {
        // These null checks let Update run even when Start has not assigned the fields.
        R = R == null ? GetComponent<Renderer>() : R;
        MPB = MPB == null ? new MaterialPropertyBlock() : MPB;
        R.GetPropertyBlock(MPB);

        MPB.SetFloat("_ProjectionW", ProjectionWidth);
        R.SetPropertyBlock(MPB);
        MPB.SetFloat("_ProjectionH", ProjectionHeigth);
        R.SetPropertyBlock(MPB);
        MPB.SetFloat("_ProjectionDef", Ortographic == true ? 1 : 0);
        R.SetPropertyBlock(MPB);

    }
}
