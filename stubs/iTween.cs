// Stand-in for the iTween tweening library (not iTween itself; see the README): ValueTo and the
// camera fade, the calls that the game's scripts make. Each tween is a component on its object
// that the engine stand-in updates frame by frame, and that is destroyed when it completes.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private static GameObject cameraFade;

	private object from;
	private object to;
	private float time;
	private float elapsed;
	private string easetype;
	private Action<object> onupdate;
	private string oncomplete;
	private GameObject oncompletetarget;

	/// <summary>Sends onupdate with the current value each frame, then oncomplete, to the object.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Tween(target, args["from"], args["to"], args, value => target.SendMessage((string)args["onupdate"], value));
	}

	/// <summary>Makes the fade overlay, clear, unless the scene has one.</summary>
	public static void CameraFadeAdd()
	{
		if (! cameraFade)
		{
			cameraFade = new GameObject("iTween Camera Fade");
			cameraFade.AddComponent<CameraFade>();
		}
	}

	/// <summary>Takes the overlay's amount to the given one over time, then sends oncomplete.</summary>
	public static void CameraFadeTo(Hashtable args)
	{
		CameraFade fade = cameraFade.GetComponent<CameraFade>();
		Tween(cameraFade, fade.amount, args["amount"], args, value => fade.amount = (float)value);
	}

	private static void Tween(GameObject target, object from, object to, Hashtable args, Action<object> onupdate)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = from;
		tween.to = to;
		tween.time = Convert.ToSingle(args["time"]);
		tween.easetype = args["easetype"] as string;
		tween.onupdate = onupdate;
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompletetarget = args["oncompletetarget"] as GameObject ?? target;
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		float t = Math.Min(elapsed / time, 1F);
		// Linear, but for the one named ease that the scripts ask for.
		onupdate(Lerp(easetype == "easeInCirc" ? 1F - (float)Math.Sqrt(1F - t * t) : t));

		if (t >= 1F)
		{
			Destroy(this);
			if (oncomplete != null)
			{
				oncompletetarget.SendMessage(oncomplete);
			}
		}
	}

	private object Lerp(float t)
	{
		if (from is Vector2 a)
		{
			Vector2 b = (Vector2)to;
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
		float f = Convert.ToSingle(from);
		return f + (Convert.ToSingle(to) - f) * t;
	}
}

/// <summary>The camera fade overlay: how dark the screen is, from 0 (clear) to 1 (black).</summary>
public class CameraFade : Component
{
	public float amount;
}
