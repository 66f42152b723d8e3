/*
 * Declares a MonoBehaviour with no fields or behavior of its own.
 */
using Malee;
using UnityEngine;

public class RecursionTest : MonoBehaviour
{
}
