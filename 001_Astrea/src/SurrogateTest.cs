/*
 * Serializes MyClass items two ways: as a plain array, and as a reorderable list that names
 * GameObject as its surrogate type and each element's gameObject field as its surrogate property.
 */
using Malee;
using System;
using UnityEngine;

public class SurrogateTest : MonoBehaviour
{
	// one way

	[SerializeField]
	private MyClass[] objects;

	// second way

	[SerializeField]
	[Reorderable(surrogateType = typeof(GameObject), surrogateProperty = "gameObject")]
	private MyClassArray myClassArray;

	[Serializable]
	public class MyClass
	{
		// first way

		public string name;

		// second way

		public GameObject gameObject;
	}

	[Serializable]
	public class MyClassArray : ReorderableArray<MyClass>
	{

	}
}
