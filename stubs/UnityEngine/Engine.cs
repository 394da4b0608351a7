// Stand-in for the Unity player loop (not Unity itself; see the README). The host registers named
// scenes, each a builder that makes its objects as a scene file would, loads one and runs frames;
// this runs Awake, Start and Update, the trigger messages and the scene loads of the scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Every frame lasts this long: 20 frames a second.</summary>
		public const float FrameTime = 0.05F;

		/// <summary>The scenes loaded so far, in order, for the host to show.</summary>
		public static readonly List<string> scenesLoaded = new List<string>();
		public static string sceneName { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static string pendingScene;
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void AddScene(string name, Action build) => scenes[name] = build;

		/// <summary>Replaces the scene objects with a fresh build of the named scene, then runs Awake.</summary>
		public static void Load(string name)
		{
			foreach (GameObject go in objects.ToList())
			{
				Destroy(go);
			}
			touching.Clear();
			sceneName = name;
			scenesLoaded.Add(name);
			scenes[name]();
			Awake(objects.ToList());
		}

		/// <summary>Takes an object and its children out of the scene: an asset that only Instantiate uses.</summary>
		public static GameObject Prefab(GameObject root)
		{
			objects.RemoveAll(Hierarchy(root).Contains);
			return root;
		}

		/// <summary>Runs one frame with this input; a button is down only in this frame.</summary>
		public static void Frame(float horizontal, float vertical, params string[] buttons)
		{
			Input.axes["Horizontal"] = horizontal;
			Input.axes["Vertical"] = vertical;
			Input.buttonsDown.UnionWith(buttons);
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;

			List<MonoBehaviour> live = objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in live)
			{
				Call(behaviour, "Update");
			}
			Triggers();

			Input.buttonsDown.Clear();
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				Load(next);
			}
		}

		/// <summary>Sends OnTriggerEnter to both objects when two colliders start to overlap, OnTriggerExit when they part.</summary>
		private static void Triggers()
		{
			List<Collider> colliders = objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<Collider>()).ToList();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a || !b)
					{
						continue;
					}
					bool overlap = Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
					string message = overlap ? "OnTriggerEnter" : "OnTriggerExit";
					if (overlap ? touching.Add((a, b)) : touching.Remove((a, b)))
					{
						a.gameObject.SendMessage(message, b);
						b.gameObject.SendMessage(message, a);
					}
				}
			}
		}

		internal static void Awake(IEnumerable<GameObject> gameObjects)
		{
			foreach (GameObject go in gameObjects.Where(go => go.activeInHierarchy).ToList())
			{
				foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
				{
					behaviour.awoken = true;
					Call(behaviour, "Awake");
				}
			}
		}

		/// <summary>Calls a script's method by name, private ones too, if it has one and is not destroyed.</summary>
		internal static void Call(MonoBehaviour behaviour, string methodName, object value = null)
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && behaviour)
			{
				object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
				method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
			new[] { root }.Concat(root.transform.children.SelectMany(child => Hierarchy(child.gameObject)));

		/// <summary>Copies the hierarchy with its components' public fields; references into the original point at the copy.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject root = CloneTree(original, null, copies);
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
			{
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = field.GetValue(pair.Key);
					field.SetValue(pair.Value, value is Object o && copies.ContainsKey(o) ? copies[o] : value);
				}
			}
			return root;
		}

		private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.components.Where(c => !(c is Transform)))
			{
				copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
			}
			foreach (Transform child in original.transform.children)
			{
				CloneTree(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		internal static void Destroy(Object o)
		{
			o.destroyed = true;
			if (o is Component component)
			{
				component.gameObject.components.Remove(component);
			}
			else if (o is GameObject go)
			{
				foreach (GameObject part in Hierarchy(go).ToList())
				{
					objects.Remove(part);
					part.destroyed = true;
					part.components.ForEach(c => c.destroyed = true);
				}
				go.transform.parent?.children.Remove(go.transform);
			}
		}
	}
}
