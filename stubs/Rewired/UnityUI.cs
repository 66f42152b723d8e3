// Stand-in for Rewired's Unity UI integration (Rewired.Integration.UnityUI): the input module keeps the action ids that drive UI navigation.
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        public int HorizontalActionId { get; set; }
        public int VerticalActionId { get; set; } = 1;
        public int SubmitActionId { get; set; } = 2;
        public int CancelActionId { get; set; } = 3;
    }
}
