/*
 * Removes its game object in Awake when the running platform matches a ticked flag. The standalone
 * flag covers both the Windows and macOS players and editors.
 */
using UnityEngine;

public class DestroyIfPlatform : MonoBehaviour {
	[SerializeField]
	bool android;
	[SerializeField]
	bool appleTV;
	[SerializeField]
	bool iPhone;
	[SerializeField]
	bool iPad;

	[SerializeField] bool standalone;
	void Awake() {
		if(IsCurrentPlatformSelected(RuntimePlatform.Android, android) ||
		   IsCurrentPlatformSelected(RuntimePlatform.tvOS, appleTV) ||
		   IsCurrentPlatformSelected(RuntimePlatform.IPhonePlayer, iPhone) ||
		   IsCurrentPlatformSelected(RuntimePlatform.WindowsPlayer, standalone) ||
		   IsCurrentPlatformSelected(RuntimePlatform.WindowsEditor, standalone) ||
		   IsCurrentPlatformSelected(RuntimePlatform.OSXPlayer, standalone) ||
		   IsCurrentPlatformSelected(RuntimePlatform.OSXEditor, standalone)
		   ) {
			Destroy(gameObject);
		}
	}

	bool IsCurrentPlatformSupported(RuntimePlatform platform) {
		return platform == RuntimePlatform.Android || 
			platform == RuntimePlatform.tvOS || 
			platform == RuntimePlatform.IPhonePlayer ||
			platform == RuntimePlatform.WindowsPlayer ||
			platform == RuntimePlatform.WindowsEditor ||
			platform == RuntimePlatform.OSXPlayer ||
			platform == RuntimePlatform.OSXEditor;
	}

	/// <summary>
	/// True only when running on the given platform and its flag is set.
	/// </summary>
	bool IsCurrentPlatformSelected(RuntimePlatform platform, bool selected) {
		return Application.platform == platform && selected;
	}
}
