/*
 * Checks CullingManager.RunCulling. Given meshes and lights, it works out a bounding radius for
 * each one. It then turns visibility changes reported by its CullingGroup into the objects' active
 * state. The test fires the group's onStateChanged by hand and watches the camera's field of view
 * over later frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Platform
{
    public class CullingTests : PlatformTest
    {
        private static GameObject Mesh(string name, Vector3 extents)
        {
            var mesh = new GameObject(name);
            // The bounds size is twice the extents, so the radius expected for each mesh is the
            // length of its extents.
            mesh.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, extents * 2f);
            return mesh;
        }

        [Fact]
        public void RunCulling_switches_meshes_with_the_groups_visibility_and_leaves_lights_on()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            var near = Mesh("near", new Vector3(1f, 2f, 0f));
            var far = Mesh("far", Vector3.one);
            var lamp = new GameObject("lamp").AddComponent<Light>();
            lamp.range = 4f;
            var sun = new GameObject("sun").AddComponent<Light>();
            sun.type = LightType.Directional;
            var culling = AGSingletonMonoBehaviour<CullingManager>.Instance;

            culling.StartCoroutine(culling.RunCulling(new List<GameObject> { near, sun.gameObject, far, lamp.gameObject }));
            var group = (CullingGroup)culling.Get("cg");
            // Sends a state change for one culled slot, with wasVisible set opposite to isVisible.
            void Seen(int index, bool visible) => group.onStateChanged(new CullingGroupEvent { index = index, isVisible = visible, wasVisible = !visible });
            // In the culled order (near, far, lamp), index 1 is far and index 2 is the lamp. The
            // directional sun is not among them.
            Seen(1, false);
            Seen(2, false);

            // The extents (1,2,0) give √5, (1,1,1) give √3, and the point lamp's range 4 is its
            // radius. The directional light is left out, so there are three cullables.
            Assert.Equal(new[] { Mathf.Sqrt(5f), Mathf.Sqrt(3f), 4f }, culling.cullablesRadius);
            Assert.Equal(3, culling.all.Length);
            // Only the mesh is switched off. The lamp stays active even though its slot was
            // reported invisible.
            Assert.Equal((true, false, true), (near.activeSelf, far.activeSelf, lamp.gameObject.activeSelf));
            Seen(1, true);
            Assert.True(far.activeSelf);
            // Within 120 frames each, the field of view must reach 179 and then come back to 60.
            Assert.True(EngineLoop.RunUntil(() => camera.fieldOfView == 179f, 120));
            Assert.True(EngineLoop.RunUntil(() => camera.fieldOfView == 60f, 120));
        }
    }
}
