/*
 * Empty marker attribute for tagging serialized fields; it carries no data.
 */
using UnityEngine;

public class ExpandableAttribute : PropertyAttribute
{
    
}
