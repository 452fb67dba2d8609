// Stand-ins for the Unity engine's modules UnityEngine.UI, UnityEngine.Audio,
// UnityEngine.SceneManagement and UnityEngine.EventSystems, and for TextMesh Pro's TMP_Text (TMPro).
// Only what src/ and the example call; not their code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}
}

namespace UnityEngine.Audio {

	public class AudioMixerGroup {
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public string name;
	}

	/// <summary>
	/// The build list: each scene is a name and the code that builds it, registered by the host.
	/// </summary>
	public static class SceneManager {
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static Scene active;

		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		public static Scene GetActiveScene() => active;

		public static void LoadScene(int index) => LoadScene(scenes[index].name);

		// Loads at the end of the current frame, or at once outside a frame.
		public static void LoadScene(string name) {
			if(Player.inFrame) {
				Player.pendingScene = name;
			}
			else {
				Load(name);
			}
		}

		internal static void Load(string name) {
			Player.Clear();
			active = new Scene { name = name };
			Player.loading = true;
			scenes.Last(s => s.name == name).build();
			Player.loading = false;
			foreach(GameObject g in Player.objects.ToList()) {
				if(g.transform.parent == null && g.activeSelf) {
					Player.Wake(g);
				}
			}
		}
	}
}

namespace UnityEngine.EventSystems {

	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; private set; }

		void OnEnable() {
			current = this;
		}

		// The stand-in casts no rays into the UI.
		public bool IsPointerOverGameObject() => false;
	}
}

namespace TMPro {

	public class TMP_Text : Graphic {
		public string text;
	}
}
