/// <summary>
/// Internal contract for a synchronous controller-disconnect applet; its result enum defaults to
/// Failure.
/// </summary>
internal interface IPlatformInputSystem {
    void ShowDisconnectAppletSync();
}

public enum AGInputShowAppletResult {
    Failure,
    Success,
}
