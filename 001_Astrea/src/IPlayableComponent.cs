/// <summary>
/// Contract for components that play forward and in reverse.
/// </summary>
public interface IPlayableComponent
{
    void Play();
    void PlayReverse();
}
