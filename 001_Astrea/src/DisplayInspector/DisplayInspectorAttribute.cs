/*
 * Property attribute holding a single public flag, DisplayScript, which is true unless the
 * constructor is given false.
 */
using UnityEngine;

namespace DisplayInspector
{
    public class DisplayInspectorAttribute : PropertyAttribute
    {
        public bool   DisplayScript;

        public DisplayInspectorAttribute(bool displayScriptField = true)
        {
            DisplayScript = displayScriptField;
        }
    }    
}
