/// <summary>
/// The platform backend held by AGPlatformManager; the services themselves stand behind their own
/// interfaces.
/// </summary>
internal interface IPlatform {
}
