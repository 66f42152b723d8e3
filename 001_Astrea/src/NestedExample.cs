/*
 * Declares a reorderable list whose elements each hold their own reorderable list, drawn on a
 * single line, of entries that pair a bool with a GameObject.
 */
using Malee;
using System;
using UnityEngine;

public class NestedExample : MonoBehaviour
{
	[Reorderable]
	public ExampleChildList list;
	
	[Serializable]
	public class ExampleChild
	{
		[Reorderable(singleLine = true)]
		public NestedChildList nested;
	}
	
	[Serializable]
	public class NestedChild
	{
		public float myValue;
	}

	[Serializable]
	public class NestedChildCustomDrawer
	{
		public bool myBool;
		public GameObject myGameObject;
	}

	[Serializable]
	public class ExampleChildList : ReorderableArray<ExampleChild>
	{
	}

	/// <summary>
	/// Holds NestedChildCustomDrawer elements, not NestedChild.
	/// </summary>
	[Serializable]
	public class NestedChildList : ReorderableArray<NestedChildCustomDrawer>
	{
	}
}
