/*
 * Declares an empty AgDebug class with no members.
 */
using System;
using Object = System.Object;

public class AgDebug
{
}
