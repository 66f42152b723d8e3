/*
 * Extension and static helpers for Unity code: 1024-based byte-size text, finding components
 * including inactive ones, a bounded array search, UTF-8 Base64 round-trips, listing loaded
 * scenes, slash-separated hierarchy paths and stripping a trailing extension. The helpers do not
 * depend on each other, except that the three ToHumanReadable overloads all widen to double and
 * share one formatter and the static unit table.
 */
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class AGExtensions {
	static string[] sizes = { "B", "KB", "MB", "GB", "TB" };
		
	public static string ToHumanReadable(this uint totalBytes) {
		return ToHumanReadableInternal(totalBytes);
	}

	public static string ToHumanReadable(this int totalBytes) {
		return ToHumanReadableInternal(totalBytes);
	}
	
	public static string ToHumanReadable(this long totalBytes) {
		return ToHumanReadableInternal(totalBytes);
	}

	/// <summary>
	/// Divides by 1024 until the value is below 1024 or the last unit (TB) is reached; e.g. 1536
	/// gives order 1 and 1.5, printed as "1.5 KB". Negative values never enter the loop and print
	/// in bytes.
	/// </summary>
	private static string ToHumanReadableInternal(double totalBytes) {
		int order = 0;
		
		const int scale = 1024;
		const double margin = 0;
		
		while (totalBytes >= scale && order < sizes.Length - 1) {
			order++;
			totalBytes = totalBytes / scale;
		}

		// Adjust the format string to your preferences. For example "{0:0.#}{1}" would
		// show a single decimal place, and no space.
		return string.Format("{0:0.##} {1}", totalBytes + margin, sizes[order]);		
	}
	
	public static T[] FindAllObjectsLikeRuntime<T>(this MonoBehaviour obj) where T : Component {
		return FindAllObjectsLikeRuntimeR<T>();
	}

	/// <summary>
	/// Resources.FindObjectsOfTypeAll also returns inactive objects, not only active scene objects.
	/// </summary>
	public static T[] FindAllObjectsLikeRuntimeR<T>() where T : Component {
		return Resources.FindObjectsOfTypeAll<T>();
	}

	/// <summary>
	/// Only indices below indexLimit are checked, using Unity's == operator; a limit of zero or
	/// less returns false.
	/// </summary>
	public static bool Contains<T>(this T[] originalArray, T obj, int indexLimit) where T : UnityEngine.Object {
		for (int i = 0; i < originalArray.Length; i++) {
			if (i >= indexLimit) {
				break;
			}

			if (originalArray[i] == obj) {
				return true;
			}
		}

		return false;
	}
	
	public static string Base64Encode(this string plainText) {
		var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
		return System.Convert.ToBase64String(plainTextBytes);
	}
	
	public static string Base64Decode(this string base64EncodedData) {
		var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
		return Encoding.UTF8.GetString(base64EncodedBytes);
	}
	
	public static Scene[] GetAllOpenScenes() {
		int count = SceneManager.sceneCount;

		Scene[] scenes = new Scene[count];
		
		for (int i = 0; i < count; i++) {
			Scene scene = SceneManager.GetSceneAt(i);
			scenes[i] = scene;
		}

		return scenes;
	}

	public static string GetFullHierarchyName(this GameObject go) {
		return GetFullHierarchyName(go.transform);
	}

	/// <summary>
	/// Walks up to the root, prepending each parent's name, so C under B under A yields "A/B/C".
	/// </summary>
	public static string GetFullHierarchyName(this Transform t) {
		string name = t.name;
		while (t.parent != null) {
			t = t.parent;
			name = t.name + "/" + name;
		}

		return name;
	}
	
	/// <summary>
	/// Cuts at the last dot in the whole string, e.g. "a/b.txt" gives "a/b"; a string with no dot
	/// is returned unchanged.
	/// </summary>
	public static string GetFullPathWithoutExtension(this string path) {
		int indDot;
		if ((indDot = path.LastIndexOf('.')) != -1) {
			return path.Substring(0, indDot);
		}

		return path;
	}
}
