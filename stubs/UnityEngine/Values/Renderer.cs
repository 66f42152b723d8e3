// Stand-in for UnityEngine.Renderer and its kinds (SpriteRenderer, MeshRenderer, LineRenderer): they keep what is set on them, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material material_;
        private MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => material_; set => material_ = value; }
        public Material material
        {
            get
            {
                if (material_ != null && !instanced) { material_ = new Material(material_); instanced = true; }
                return material_;
            }
            set { material_ = value; instanced = false; }
        }
        [NonSerialized] private bool instanced;

        /// <summary>
        /// Returns only what was last set; Unity computes these world-space bounds from the
        /// geometry being drawn.
        /// </summary>
        public Bounds bounds { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.properties = block == null ? new ShaderProperties() : new ShaderProperties(block.properties);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock { properties = new ShaderProperties(properties.properties) };
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    // Stand-in for the engine's Animator: nothing animates; the last trigger set is kept.
    public class Animator : Behaviour
    {
        public string LastTrigger { get; private set; }
        /// <summary>
        /// The name stays until the next call; in Unity a trigger is cleared when a transition uses
        /// it or when ResetTrigger is called.
        /// </summary>
        public void SetTrigger(string name) => LastTrigger = name;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public Gradient colorGradient { get; set; } = new Gradient();
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }

        public void SetPositions(Vector3[] newPositions)
        {
            for (int i = 0; i < newPositions.Length && i < positions.Length; i++) positions[i] = newPositions[i];
        }

        public Vector3 GetPosition(int index) => positions[index];
    }
}
