// Stand-in for Malee's Reorderable List: the inspector attribute, and ReorderableArray<T> as a plain list.
using System;
using System.Collections.Generic;

namespace Malee
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
        public bool paginate;
        public int pageSize;
        public bool singleLine;
        public Type surrogateType;
        public string surrogateProperty;
    }

    [Serializable]
    public class ReorderableArray<T> : List<T> { }
}
