// Stand-in for the engine's ScriptableObject: CreateInstance calls Awake and OnEnable, as the engine does for an asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> All = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => LoadAsset(type, null);

        /// <summary>As the engine loads an asset: its serialized values are set before Awake and OnEnable.</summary>
        public static T LoadAsset<T>(Action<T> serializedValues) where T : ScriptableObject
            => (T)LoadAsset(typeof(T), so => serializedValues?.Invoke((T)so));

        public static ScriptableObject LoadAsset(Type type, Action<ScriptableObject> serializedValues)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Cloner.InitSerializedDefaults(so);
            serializedValues?.Invoke(so);
            return Load(so);
        }

        internal static ScriptableObject Load(ScriptableObject so)
        {
            All.Add(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Messages.Send(this, "OnDisable");
            Messages.Send(this, "OnDestroy");
            destroyed = true;
            All.Remove(this);
        }
    }
}
