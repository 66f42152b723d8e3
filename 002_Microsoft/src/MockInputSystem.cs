/// <summary>
/// Input backend whose disconnect applet call returns at once and does nothing.
/// </summary>
internal class MockInputSystem : IPlatformInputSystem
{
    private static readonly AGLog<MockInputSystem> Log = new AGLog<MockInputSystem>();

    public void ShowDisconnectAppletSync()
    {
    }
}
