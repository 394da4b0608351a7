// Stand-in for the Unity engine's services (not Unity itself; see the README): input, time, scene
// loading, resources, layers, sound, camera, materials, trigger colliders and editor gizmos, with
// only the members that the game's scripts call and what the host needs to read them back.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>Answers what the host set for the current frame.</summary>
	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> buttonsDown = new HashSet<string>();

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0F;
		public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
	}

	/// <summary>Advances with the host's frames.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Application
	{
		/// <summary>Swaps in a fresh build of the named scene at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.pendingScene = name;
	}

	public static class Resources
	{
		/// <summary>Loads a sound (the only assets here) from a Resources folder beside the program; null where there is none.</summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
			return File.Exists(file) ? new AudioClip { name = Path.GetFileName(path) } : null;
		}
	}

	public struct LayerMask
	{
		/// <summary>"Default" is 0; the project's own layers come from ProjectSettings/Layers.txt, "number name" a line.</summary>
		public static int NameToLayer(string layerName)
		{
			if (layerName == "Default")
			{
				return 0;
			}
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt")))
			{
				string[] parts = line.Split(' ', 2);
				if (parts.Length == 2 && parts[1] == layerName)
				{
					return int.Parse(parts[0]);
				}
			}
			return -1;
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Stands in for the sound device: every clip played is kept, in order, for the host to show.</summary>
	public class AudioSource : Component
	{
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			played.Add(clip.name);
		}

		public void Stop() => isPlaying = false;

		public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot.name);
	}

	public class Camera : Component
	{
		public int cullingMask = -1;
	}

	/// <summary>Keeps each float by name, so it can be read back.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float value) ? value : 0F;
	}

	/// <summary>A trigger of one simple shape: a circle of this radius in x and y around its object.</summary>
	public class Collider : Component
	{
		public float radius = 0.5F;
	}

	/// <summary>Editor drawing: there is no editor here, so it draws nothing.</summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
