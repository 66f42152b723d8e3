/*
 * Raises each configured bool event with its paired value once, after delayToRaise, scheduled from
 * Start through InvokeAlternatives.Invoke.
 */
using UnityEngine;

namespace GalreNia.Events
{
    public class BoolEventRaiser : MonoBehaviour
    {
        [System.Serializable]
        public class BoolEventData
        {
            public BoolEvent boolEvent;
            public bool item;
        }

        [SerializeField, Header("Delay")] private float delayToRaise;
        [SerializeField, Header("Bool Events")] private BoolEventData[] boolEventDatas;

        // Start is called before the first frame update
        private void Start()
        {
            InvokeAlternatives.Invoke(this, delayToRaise, () =>
            {
                for (int i = 0; i < boolEventDatas.Length; i++)
                {
                    // Entries go out in array order, so earlier entries' listeners respond first.
                    boolEventDatas[i].boolEvent.Raise(boolEventDatas[i].item);
                }
            });
        }
    }
}
