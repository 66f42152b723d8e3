/*
 * Sets up camera-based visibility culling for a list of GameObjects. RunCulling gives each object
 * a radius, attaches or re-enables a Cullable on it, and registers one bounding sphere per
 * Cullable with a CullingGroup on the main camera. Index i in cullables, cullablesRadius and all
 * refers to the same object, which is how OnStateChanged maps an event back to its Cullable and
 * how GetBoundingSphere finds a sphere. Sphere positions are captured once, so objects that move
 * later keep their old sphere. OnDestroy detaches the callback, disposes the group and disables
 * the Cullables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CullingManager : AGSingletonMonoBehaviour<CullingManager>
{
	public BoundingSphere[] all;
	public List<GameObject> Holders;

	private List<Cullable> cullables;
	public List<float> cullablesRadius;
	private CullingGroup cg;

	public IEnumerator RunCulling(IList<GameObject> allMeshes)
	{
		cullables = new List<Cullable>();
		cullablesRadius = new List<float>();

		for (var i = 0; i < allMeshes.Count; i++)
		{
			var gO = allMeshes[i];

			var objRadius = 1f;

			var cullableLight = gO.GetComponent<Light>();
			if (cullableLight)
			{
				// Directional lights get no Cullable and no array entry, so the indices count only
				// the objects that are kept.
				if (cullableLight.type == LightType.Directional)
				{
					continue;
				}
				// A point or spot light uses its range as its radius.
				objRadius = cullableLight.range;
			}
			else
			{
				var cullableRenderer = gO.GetComponent<Renderer>();
				if (cullableRenderer)
				{
					// Example: world extents (1, 2, 0) gives sqrt(1 + 4) ≈ 2.24. Objects with
					// neither a light nor a renderer keep radius 1.
					objRadius = cullableRenderer.bounds.extents.magnitude; // extents is half the size of the bounding box
				}
			}

			var cullable = gO.gameObject.GetComponent<Cullable>();
			if (cullable == null)
			{
				cullable = gO.gameObject.AddComponent<Cullable>();
			}
			// Set explicitly because OnDestroy leaves existing Cullables disabled.
			cullable.enabled = true;
			cullables.Add(cullable);
			cullablesRadius.Add(objRadius);
		}

		var camera = Camera.main;
		float originalFov = camera.fieldOfView;
		cg = new CullingGroup {targetCamera = camera};
		all = new BoundingSphere[cullables.Count];
		for (var i = 0; i < all.Length; i++)
		{
			all[i].position = cullables[i].transform.position;
			all[i].radius = cullablesRadius[i];
		}

		cg.SetBoundingSpheres(all);
		// The group evaluates only the first count spheres, so the count is set to the full array
		// length.
		cg.SetBoundingSphereCount(all.Length);
		cg.onStateChanged = OnStateChanged;

		// Everything above runs on the first step of the coroutine; the field-of-view change below
		// happens only if the coroutine keeps running for two more seconds.
		yield return new WaitForSeconds(1);

		camera.fieldOfView = 179; //offset the issue of negative scaled meshes not being culled when in collision with the near clip? hacky...
		yield return new WaitForSeconds(1);
		camera.fieldOfView = originalFov; // restore fov
	}

	void OnStateChanged(CullingGroupEvent evt)
	{
		Debug.Log($"evt index:{evt.index} becomeVisible:{evt.hasBecomeVisible} becomeInvisible:{evt.hasBecomeInvisible}");
		// evt.index is the sphere index, which matches the position in cullables because both
		// lists were built in the same order.
		cullables[evt.index].ToggleVisibility(evt.isVisible);
	}

	private void OnDestroy()
	{
		// The callback is cleared before Dispose so no further events reach this component.
		cg.onStateChanged = null;

		cg.Dispose();
		cg = null;

		foreach (var holder in cullables)
		{
			if (holder)
			{
				holder.enabled = false;
			}
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		DrawFrustum(Camera.main);
		if (all == null)
		{
			return;
		}

		foreach (var sphere in all)
		{
			Gizmos.DrawWireSphere(sphere.position, sphere.radius);
		}
	}

	private void DrawFrustum(Camera cam)
	{
		// Save previous matrix
		Matrix4x4 oldMatrix = Gizmos.matrix;

		// Change current Gizmos matrix to the correct transformation
		Gizmos.matrix = Matrix4x4.TRS(cam.transform.position, cam.transform.rotation, new Vector3(cam.aspect, 1, 1));
		// The far distance is the negated camera z; for example, a camera at z = -10 draws a
		// frustum that reaches 10 units.
		Gizmos.DrawFrustum(Vector3.zero, cam.fieldOfView, -cam.transform.position.z, cam.nearClipPlane, 1.0f);

		// Restore previous matrix
		Gizmos.matrix = oldMatrix;
	}

	public BoundingSphere GetBoundingSphere(Cullable cullable)
	{
		var index = cullables.IndexOf(cullable);
		// A Cullable not registered here gives IndexOf -1, and indexing all with -1 throws
		// IndexOutOfRangeException.
		return all[index];
	}
}
