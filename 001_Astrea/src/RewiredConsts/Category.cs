/*
 * Numeric ids for the two category names used in Action's attributes.
 */
namespace RewiredConsts
{
	public static class Category
	{
	public const int Default = 0;
	public const int MouseWithKeyboard = 1;
	}
}
