/*
 * Adds the default platform component on Start and, while the preview flag is set, draws a preview
 * label on every GUI pass.
 */
using UnityEngine;
using GameSparks.RT;
using GameSparks.Platforms;

public class GameSparksUnity : MonoBehaviour {
	public GameSparksSettings settings;

	void Start() {
		gameObject.AddComponent<DefaultPlatform>();
	}

	void OnGUI() {
		if (GameSparksSettings.PreviewBuild) {
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
			GUILayout.BeginVertical();
			// The flexible space pushes the label row to the bottom of the full-screen area.
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(10);
			GUILayout.Label("GameSparks Preview mode", GUILayout.Width(200), GUILayout.Height(25));

			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
}
