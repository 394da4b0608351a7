// The example host: it does Unity's part for the game's scripts and no more. It loads the title,
// reads typed lines, runs their frames on the engine stand-in and prints what the scripts did.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Registers the scenes before the first load, reports the title, then echoes, runs and reports
	/// each line until ReadLine returns null at the end of input.
	/// </summary>
	public static void Main()
	{
		// Must come before Engine.Load, which looks the builder up in a dictionary by name and
		// would throw for a name not yet added.
		Scenes.Register();
		Engine.Load(Scenes.Title);
		Console.Write(Report());
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			Console.WriteLine("> " + line);
			Run(line);
			Console.Write(Report());
		}
	}

	/// <summary>
	/// Runs one typed line: its words (left, right, up, down, jump, start) are the input of its
	/// first frame, and a number is how many frames to run, 1 if none.
	/// </summary>
	public static void Run(string line)
	{
		// Words add up, so "left right" cancels to 0 and "up up" gives a vertical of 2.
		float horizontal = 0F, vertical = 0F;
		List<string> buttons = new List<string>();
		int frames = 1;
		foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			switch (word)
			{
				case "left": horizontal -= 1F; break;
				case "right": horizontal += 1F; break;
				case "up": vertical += 1F; break;
				case "down": vertical -= 1F; break;
				case "jump": buttons.Add("Jump"); break;
				case "start": buttons.Add("Start"); break;
				default:
					// Any parsed number replaces the count, so the last one wins; 0 or a negative
					// number still runs the first frame, since only the extra frames depend on it.
					if (int.TryParse(word, out int count))
					{
						frames = count;
					}
					else
					{
						Console.WriteLine("unknown word: " + word);
					}
					break;
			}
		}
		// Only the first frame gets the words' input: "up 3" runs one frame with vertical 1, then
		// two idle frames, and Frame clears the buttons at its end.
		Engine.Frame(horizontal, vertical, buttons.ToArray());
		for (int i = 1; i < frames; i++)
		{
			Engine.Frame(0F, 0F);
		}
	}

	/// <summary>The state that the scripts change, then the sounds played and scenes loaded since the last report.</summary>
	private static string Report()
	{
		StringBuilder text = new StringBuilder($"t={Time.time:0.00}s scene {Engine.sceneName}\n");
		// Find skips inactive objects; on the title there is no StageHandler, so only the fade,
		// sounds and scene loads are shown.
		GameObject handlerObject = GameObject.Find("StageHandler");
		if (handlerObject)
		{
			StageHandler handler = handlerObject.GetComponent<StageHandler>();
			text.AppendLine(Describe("char1", handler.char1)).AppendLine(Describe("char2", handler.char2));
			int mask = handler.char1.childCamera.cullingMask;
			// Lists, joined by +, each of the three named layers whose bit is set in the main
			// character's camera mask; a mask of 1 shows only Default.
			string layers = string.Join("+", new[] { "See", "Blind", "Default" }.Where(layer => (mask & 1 << LayerMask.NameToLayer(layer)) != 0));
			text.AppendLine($"fog {OnOff(handler.char1.blindFog.activeSelf)}, camera {layers}");

			Ghost ghost = GameObject.Find("Ghost").GetComponent<Ghost>();
			// Names the target by its main flag; the stage builds char1's prefab with main set.
			string ghostState = ghost.detect ? "stalking " + (ghost.targetChar.main ? "char1" : "char2") : "patrolling";
			text.AppendLine($"ghost tile {TileName(ghost.currentTile)} at {At(ghost.transform)} {ghostState}, feel {OnOff(ghost.feel)}");
			text.AppendLine($"quicksand scale {GameObject.Find("Quicksand").GetComponent<Quicksand>().sprite.scale.x:0.00}");
			// The implicit bool is false when Find returns null, so a destroyed or inactive potion
			// reads as gone.
			text.AppendLine("potion " + (GameObject.Find("Potion") ? "on the ground" : "gone"));

			EndPoint house = GameObject.FindGameObjectWithTag("EndPoint").GetComponent<EndPoint>();
			string houseState = house.locked ? "locked, lock mark " + OnOff(house.lockMark.activeSelf) : "unlocked";
			text.AppendLine($"house {houseState}, sprite {house.GetComponent<tk2dSprite>().spriteName}, home {StageHandler.home}");

			TimeManager time = GameObject.Find("TimeManager").GetComponent<TimeManager>();
			text.AppendLine($"saturation {time.matSampler[0].GetFloat("_Sat"):0.00}, ambient {time.ambientPlayer.clip.name}");
		}
		// The overlay exists only after a script adds it; without one the fade shows 0.
		GameObject fade = GameObject.Find("iTween Camera Fade");
		text.AppendLine($"fade {(fade ? fade.GetComponent<CameraFade>().amount : 0F):0.00}");
		text.AppendLine("sounds: " + string.Join(", ", AudioSource.played));
		text.AppendLine("loaded: " + string.Join(", ", Engine.scenesLoaded));
		// Clearing after printing makes each report list only what happened since the previous
		// one.
		AudioSource.played.Clear();
		Engine.scenesLoaded.Clear();
		return text.ToString();
	}

	private static string Describe(string label, Character c)
	{
		string marks = string.Join(" ", new (string name, GameObject mark)[] { ("active", c.activeMark), ("potion", c.potionMark), ("sense", c.senseMark) }
			.Where(pair => pair.mark.activeSelf).Select(pair => pair.name));
		// Dead takes precedence, then control, then following; a character with none of these is
		// waiting.
		string state = c.dead ? "dead" : c.activeControl ? "in control" : c.follow ? "following" : "waiting";
		tk2dSprite sprite = c.GetComponent<tk2dSprite>();
		return $"{label} tile {TileName(c.currentTile)} at {At(c.transform)} {state}, {c.GetComponent<tk2dSpriteAnimator>().clipName}"
			+ $"{(sprite.FlipX ? " flipped" : "")}, marks [{marks}]";
	}

	private static string TileName(StageTile tile) => tile.row + "," + tile.col;

	private static string At(Transform t) => $"({t.position.x:0.00}, {t.position.y:0.00}, {t.position.z:0.00})";

	private static string OnOff(bool on) => on ? "on" : "off";
}
