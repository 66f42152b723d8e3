/// <summary>
/// Shared message constants, imported with "using static"; the game reads none of them now.
/// </summary>
public static class A_MessagesConstants
{
}
