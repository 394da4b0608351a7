// The host's scenes: the title and the stage, built in code as scene files would hold them (the
// objects, their components and field values), for the engine stand-in to load.
using UnityEngine;

public static class Scenes
{
	public const string Title = "Title";
	public const string Stage = "Stage";
	/// <summary>How near two things come before their triggers touch: this radius each.</summary>
	public const float Reach = 0.3F;

	/// <summary>Assets outlive scene loads: the stage's materials are made once.</summary>
	private static readonly Material[] materials = { FullySaturated(), FullySaturated() };

	public static void Register()
	{
		Engine.AddScene(Title, BuildTitle);
		Engine.AddScene(Stage, BuildStage);
	}

	private static void BuildTitle()
	{
		new GameObject("SceneLoader").AddComponent<SceneLoader>().targetScene = Stage;
	}

	/// <summary>
	/// Five rows by five columns, row 0 at the top: the ghost patrols row 0 between the locked
	/// tile 0,0 and its range; the quicksand is on 2,1, the house on 2,2, the potion on 3,3, and
	/// the characters start on 4,0 beside the locked tile 4,1.
	/// </summary>
	private static void BuildStage()
	{
		GameObject handlerObject = new GameObject("StageHandler");
		handlerObject.AddComponent<AudioSource>();
		StageHandler handler = handlerObject.AddComponent<StageHandler>();
		handler.rowNum = 5;
		handler.colNum = 5;
		GameObject tile = new GameObject("Tile");
		tile.AddComponent<StageTile>();
		handler.tilePrefab = Engine.Prefab(tile);
		// The grid is laid out as the editor would, into the scene.
		handler.CreateTiles();
		Tile(0, 0).locked = true;
		Tile(4, 1).locked = true;
		handler.startTile = Tile(4, 0);
		handler.currentScene = Stage;
		handler.charPrefab1 = CharacterPrefab("Char1", true);
		handler.charPrefab2 = CharacterPrefab("Char2", false);

		Ghost ghost = Place<Ghost>("Ghost", 0, 1);
		ghost.moveSpeed = 2F;
		ghost.currentTile = Tile(0, 1);
		ghost.range = 2;
		ghost.distance = -1;
		ghost.stageHandler = handler;
		ghost.detectRange = 2F;
		ghost.detectMultiplier = 1.5F;

		Quicksand quicksand = Place<Quicksand>("Quicksand", 2, 1);
		quicksand.maxScale = 1F;
		quicksand.scaleSpeed = 2F;

		Place<EndPointKey>("Potion", 3, 3);

		EndPoint house = Place<EndPoint>("House", 2, 2);
		house.gameObject.tag = "EndPoint";
		house.GetComponent<tk2dSprite>().spriteName = "house";
		house.locked = true;
		house.lockMark = Child("LockMark", house.gameObject, false);
		house.targetScene = Title;

		GameObject timeObject = new GameObject("TimeManager");
		TimeManager time = timeObject.AddComponent<TimeManager>();
		time.nightSatValue = 0.2F;
		time.duration = 60F;
		time.matSampler = materials;
		time.dayClip = Resources.Load("Audio/day") as AudioClip;
		time.nightClip = Resources.Load("Audio/night") as AudioClip;
		time.ambientPlayer = timeObject.AddComponent<AudioSource>();
	}

	private static GameObject CharacterPrefab(string name, bool main)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Collider>().radius = Reach;
		go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dSpriteAnimator>();
		Character character = go.AddComponent<Character>();
		character.moveSpeed = 4F;
		character.main = main;
		character.activeMark = Child("ActiveMark", go, false);
		character.potionMark = Child("PotionMark", go, false);
		character.senseMark = Child("SenseMark", go, false);
		if (main)
		{
			Child("Camera", go, true).AddComponent<Camera>();
			character.blindFog = Child("BlindFog", go, true);
		}
		return Engine.Prefab(go);
	}

	private static T Place<T>(string name, int row, int col) where T : MonoBehaviour, new()
	{
		GameObject go = new GameObject(name);
		go.transform.position = Tile(row, col).transform.position;
		go.AddComponent<Collider>().radius = Reach;
		go.AddComponent<tk2dSprite>();
		return go.AddComponent<T>();
	}

	private static GameObject Child(string name, GameObject parent, bool active)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	private static StageTile Tile(int row, int col) => GameObject.Find("Tile_" + row + "_" + col).GetComponent<StageTile>();

	private static Material FullySaturated()
	{
		Material material = new Material();
		material.SetFloat("_Sat", 1F);
		return material;
	}
}
