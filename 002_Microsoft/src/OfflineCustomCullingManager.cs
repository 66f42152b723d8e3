/*
 * Base class for culling managers whose object positions and radii are stored ahead of time in the
 * serialized AllCullableRefs array. Subclasses fill that array in FillAllCullableRefs, which runs
 * when the component is reset in the editor or validated while the array is null. Subclasses also
 * react to visibility changes in OnStateChanged. PrepareCulling copies each stored position and
 * radius into a bounding sphere on a CullingGroup for the main camera, and index i refers to the
 * same entry in both arrays.
 */
using System.Collections;
using UnityEngine;

public abstract class OfflineCustomCullingManager<T> : MonoBehaviour where T : MonoBehaviour
{
    private static readonly AGLog<OfflineCustomCullingManager<T>> Log = new AGLog<OfflineCustomCullingManager<T>>();

#pragma warning disable 649
    [SerializeField]
    protected CullableRef[] AllCullableRefs;
#pragma warning restore 649

    private CullingGroup _cg;
    private BoundingSphere[] allBoundingSpheres;

    [System.Serializable]
    public struct CullableRef
    {
        public Vector3 Pos;
        public float Radius;
        public T Obj;

        public CullableRef(Vector3 pos, float radius, T obj)
        {
            Pos = pos;
            Radius = radius;
            Obj = obj;
        }
    }

    protected abstract void FillAllCullableRefs();

    private void Reset()
    {
        // Setting the array to null first makes OnValidate refill it.
        AllCullableRefs = null;
        OnValidate();
    }

    private void OnValidate()
    {
        if (AllCullableRefs == null)
        {
            FillAllCullableRefs();
        }
    }

    protected IEnumerator PrepareCulling()
    {
        var camera = Camera.main;
        _cg = new CullingGroup {targetCamera = camera};
        allBoundingSpheres = new BoundingSphere[AllCullableRefs.Length];
        for (var i = 0; i < allBoundingSpheres.Length; i++)
        {
            allBoundingSpheres[i].position = AllCullableRefs[i].Pos;
            allBoundingSpheres[i].radius = AllCullableRefs[i].Radius;
        }

        _cg.SetBoundingSpheres(allBoundingSpheres);
        _cg.SetBoundingSphereCount(allBoundingSpheres.Length);
        _cg.onStateChanged = OnStateChanged;

        yield return null;
    }

    protected abstract void OnStateChanged(CullingGroupEvent evt);

    private void OnDestroy()
    {
        _cg.onStateChanged = null;
        _cg.Dispose();
        _cg = null;
        allBoundingSpheres = null;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        if (AllCullableRefs == null)
        {
            return;
        }

        foreach (var item in AllCullableRefs)
        {
            // Entries with a null object are not drawn, but PrepareCulling still gives them a
            // sphere.
            if (item.Obj != null)
            {
                Gizmos.DrawWireSphere(item.Pos, item.Radius);
            }
        }
    }
}
