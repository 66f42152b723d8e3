/*
 * Tag subtype that adds only its own asset menu entry to the base behavior.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UnforgeableTag", menuName = "Data/Battle/Battle Actions/Tags/UnforgeableTag", order = 0)]
public class UnforgeableTag : Tag
{
	public UnforgeableTag() {}
}
