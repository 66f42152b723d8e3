// Stand-in for Text Animator (Febucci.UI): the typewriter player keeps its settings; text shows at once, nothing is animated.
namespace Febucci.UI
{
    public class TextAnimatorPlayer : UnityEngine.MonoBehaviour
    {
        public bool waitForNewLines = true;
        public bool waitForLastCharacter = true;
        public float waitForNormalChars = 0.03f;
        public float waitLong = 0.6f;
        public float waitMiddle = 0.2f;

        public void StartShowingText() { }
        public void SkipTypewriter() { }
    }
}

namespace Febucci.UI.Core
{
    public static class TAnimBuilder
    {
        public static void InitializeGlobalDatabase() { }
    }
}
