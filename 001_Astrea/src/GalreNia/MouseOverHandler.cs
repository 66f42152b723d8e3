/*
 * Each frame passes the frame's elapsed time to the assigned MouseOverDetection, so detection
 * advances only while this component is enabled.
 */
using UnityEngine;
using Astrea.GameStates;

namespace GalreNia
{
    public class MouseOverHandler : MonoBehaviour
    {
        //!+Mouse Over System
        [SerializeField] private MouseOverDetection mouseOverDetection;
        //!-Mouse Over System
        void Update()
        {
            mouseOverDetection.Execute(Time.deltaTime);
        }
    }
}
