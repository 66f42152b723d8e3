/*
 * Starts any IEnumerator passed to Run as a coroutine hosted by this component and returns the
 * Coroutine handle.
 */
using System.Collections;
using UnityEngine;
namespace GalreNia
{
    public class CoroutineHandler:ReferenceSingleton<CoroutineHandler>
    {
        public Coroutine Run(IEnumerator enumerator)
        {
            return StartCoroutine(enumerator);
        }       
    }
}
