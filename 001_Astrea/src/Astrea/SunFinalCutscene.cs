/*
 * On start, sets a float on this renderer's own material instance to zero.
 */
using UnityEngine;

namespace Astrea
{
    public class SunFinalCutscene : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<SpriteRenderer>().material.SetFloat("_TextTween", 0f);
        }
    }
}
