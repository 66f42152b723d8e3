/*
 * Adds each string it receives as a new line at the end of a text area.
 */
using TMPro;
using UnityEngine;

public class DebugLog : MonoBehaviour {
    [SerializeField] TMP_Text textArea;

    public void OnDebugLogEvent(string text) {
        textArea.text += $"{text}\n";
    }
}
