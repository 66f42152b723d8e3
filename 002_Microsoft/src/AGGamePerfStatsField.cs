/*
 * Fills one on-screen stat row: Setup applies the font to all three texts, writes the stat name
 * and picks a unit label of ms for nanosecond timings, MB for bytes, or otherwise the unit's enum
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AGGamePerfStatsField : MonoBehaviour {
	public Text FieldName;
	public Text FieldData;
	public Text FieldMetric;
	
	public void Setup(Font font, AGGamePerfStats.StatInfo stat) {
		FieldName.font = font;
		FieldData.font = font;
		FieldMetric.font = font;
		
		FieldName.text = stat.Name;
		switch (stat.Unit) {
			case Unity.Profiling.ProfilerMarkerDataUnit.TimeNanoseconds:
				FieldMetric.text = "ms";
				break;
			case Unity.Profiling.ProfilerMarkerDataUnit.Bytes:
				FieldMetric.text = "MB";
				break;
			default:
				FieldMetric.text = stat.Unit.ToString();
				break;
		}
	}
}
