/*
 * Keeps a paginated reorderable list of GameObjects, shown two per page, and appends this object
 * on each Space press.
 */
using Malee;
using System;
using UnityEngine;

public class GameObjectExample : MonoBehaviour
{
	[Reorderable(paginate = true, pageSize = 2)]
	public GameObjectList list;

	[Serializable]
	public class GameObjectList : ReorderableArray<GameObject>
	{
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
			list.Add(gameObject);
	}
}
