/*
 * Copies the attached camera's projection matrix into a public field every frame, in edit mode
 * too.
 */
using UnityEngine;
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class matrixViewer : MonoBehaviour
{
    public Matrix4x4 CamMatrix;
    private Camera cam;
    void Start()
    {
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        CamMatrix = cam.projectionMatrix;
    }
}
