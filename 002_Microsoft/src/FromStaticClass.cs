/*
 * Declares an empty FromStaticClass with no members.
 */
using UnityEngine;

public class FromStaticClass
{
}
