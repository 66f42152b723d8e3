/*
 * Shows live profiler counters on screen. Awake fills a static, sorted list of every counter the
 * runtime exposes and logs it. OnEnable matches the fixed statsToTrack names against that list,
 * clones the field template once per match and starts a ProfilerRecorder for each. Update writes
 * each recorder's latest value into its field every frame, and OnDisable disposes the recorders
 * and destroys the clones. Names with no matching counter get no field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Unity.Profiling;
using Unity.Profiling.LowLevel.Unsafe;
using UnityEngine;

public class AGGamePerfStats : MonoBehaviour {
	private static readonly AGLog<AGGamePerfStats> Log = new AGLog<AGGamePerfStats>();

	public class StatInfo {
		public ProfilerCategory Cat;
		public string Name;
		public ProfilerMarkerDataUnit Unit;
	}

	/// <summary>
	/// Bytes per megabyte (1024 * 1024), used to show byte counters as whole MB.
	/// </summary>
	private int MB = 1048576;
	
	//Here goes the Stats you want to track. Here are some examples:
	private string[] statsToTrack =
		{
			"GC.Collect",
			"PlayerLoop",
			"Main Thread",
			"Render Thread",
			"WaitForTargetFPS",
			"Gfx.WaitForRenderThread",
			"Gfx.WaitForCommands",
			"Gfx.ProcessCommands",
			"Gfx.PresentFrame",
			"Script RebuildFromAwake",
			"Application.LoadLevelAsync Integrate",
			"GameObject.ActivateAwakeRecursively",
			"Instantiate",
			"Instantiate.Awake",
			"Video Reserved Memory",
			"Video Used Memory",
			"System Used Memory",
			"Total Used Memory",
			"Total Reserved Memory",
			"Game Object Count",
			"AnimationClip Count",
			"Shadow Casters Count",
			"Draw Calls Count",
			"Render Textures Changes Count"
		};

	/// <summary>
	/// One entry per tracked stat that was found; cleared and rebuilt on every OnEnable.
	/// </summary>
	private List<TalviRiatatsRecorderAndField> actualStats = new List<TalviRiatatsRecorderAndField>();

	public class TalviRiatatsRecorderAndField {
		public ProfilerRecorder Recorder;
		public AGGamePerfStatsField Field;
		public ProfilerMarkerDataUnit Unit;
	}
	
	public Font font;
	public AGGamePerfStatsField GameStatsFieldTemplate;
	
	/// <summary>
	/// Static and refilled on each Awake, so all instances share it. OnEnable reads it, which
	/// relies on Unity running Awake before OnEnable.
	/// </summary>
	private static List<StatInfo> availableStats;

	private void Awake() {
		EnumerateProfilerStats();
	}

	void OnEnable()
	{
		actualStats.Clear();
		
		foreach (string stat in statsToTrack) {
			StatInfo statInfo = availableStats.FirstOrDefault(st => st.Name == stat);
			if (statInfo != null) {
				// Clones are placed under the template's parent. The template itself is hidden
				// once the loop ends.
				AGGamePerfStatsField field = Object.Instantiate(GameStatsFieldTemplate, GameStatsFieldTemplate.transform.parent);
				field.Setup(font, statInfo);

				// A capacity of 1 keeps only the newest sample, and LastValue is the only thing
				// Update reads.
				actualStats.Add(new TalviRiatatsRecorderAndField() {
					Recorder = ProfilerRecorder.StartNew(statInfo.Cat, statInfo.Name, 1, ProfilerRecorderOptions.Default),
					Field = field,
					Unit = statInfo.Unit
				});
				
				field.gameObject.SetActive(true);
			}
		}

		GameStatsFieldTemplate.gameObject.SetActive(false);
	}

	void OnDisable() {
		foreach (TalviRiatatsRecorderAndField item in actualStats) {
			item.Recorder.Dispose();
			Destroy(item.Field.gameObject);
		}
	}
	
	void Update() {
		foreach (TalviRiatatsRecorderAndField item in actualStats) {
			long longValue = item.Recorder.LastValue;
			if (item.Unit == ProfilerMarkerDataUnit.TimeNanoseconds) {
				// Nanoseconds to milliseconds, e.g. 16,600,000 ns becomes "16.60".
				float msValue = longValue * 1e-6f;
				item.Field.FieldData.text = msValue.ToString("F2");
			} else if (item.Unit == ProfilerMarkerDataUnit.Bytes) {
				// Integer division truncates, so 1,572,864 bytes shows as 1.
				item.Field.FieldData.text = (longValue / MB) + "";
			} else {
				item.Field.FieldData.text = longValue + "";
			}
		}
	}

	private static void EnumerateProfilerStats() {
		var availableStatHandles = new List<ProfilerRecorderHandle>();
		ProfilerRecorderHandle.GetAvailable(availableStatHandles);
		availableStats = new List<StatInfo>(availableStatHandles.Count);
		foreach (var handle in availableStatHandles)
		{
			var desc = ProfilerRecorderHandle.GetDescription(handle);
			var statInfo = new StatInfo()
						   {
							   Cat = desc.Category,
							   Name = desc.Name,
							   Unit = desc.UnitType
						   };
			availableStats.Add(statInfo);
		}
		
		// Orders by category name, then by stat name; this order only affects the logged list.
		availableStats.Sort((a, b) =>
			{
				int res = string.Compare(a.Cat.ToString(), b.Cat.ToString());
				if (res != 0) {
					return res;
				}

				return string.Compare(a.Name, b.Name);
			});
		
		var sb = new StringBuilder("Available stats:\n");
		foreach (var stat in availableStats)
		{
			// The category is logged as its numeric value.
			sb.AppendLine($"{(ushort)stat.Cat}\t\t - {stat.Name}\t\t - {stat.Unit}");
		}
		Log.Debug(sb.ToString());
	}
}
