/*
 * Single initialization hook for omen handlers.
 */
namespace Astrea
{
    public interface OmenHandlerInterface
    {
        void InitializeOmenHandler();
    }
}
