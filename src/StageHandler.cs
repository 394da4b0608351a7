/*
 * Owns the tile grid and both characters. Awake resets the static home flag, looks up tiles named
 * "Tile_row_col", spawns both characters on startTile and links them as partners, giving control
 * to char1. Update swaps control on "Jump". GetTile is the grid lookup that Character.Move depends
 * on, and the static PlayClip plays one-shot sounds through this object's AudioSource for every
 * script.
 */
using UnityEngine;

public class StageHandler : MonoBehaviour {
	public const float TILE_INTERVAL_X = 1.6F;
	public const float TILE_INTERVAL_Y = 1.6F;
	
	public const float START_X = 0F;
	public const float START_Y = 0F;
	public const float START_Z = 0F;
	
	public const float CHAR_ZPOS = -1F;
	
	/// <summary>
	/// Indexed [row][col]. Row 0 is the top row, since CreateTiles lowers y as row grows.
	/// </summary>
	public StageTile[][] tileList;
	
	public GameObject tilePrefab;
	public GameObject charPrefab1;
	public GameObject charPrefab2;
	
	public StageTile startTile;
	
	public int rowNum;
	public int colNum;
	
	public Character char1;
	public Character char2;
	public string currentScene;
	
	public static AudioSource globalPlayer;
	/// <summary>
	/// Static, so it survives scene loads; Awake clears it each time a stage starts.
	/// </summary>
	public static bool home;
	
	private void Awake()
	{
		home = false;
		
		InitTiles();
		// Must run after InitTiles because Character.Start calls GetTile on the filled grid.
		InitCharacters();
		char1.SetViewActive(true);
		char2.SetViewActive(false);
		globalPlayer = GetComponent<AudioSource>();
	}
	
	private void Start()
	{
		
	}

	// Update is called once per frame
	void Update () {
		// Swap player
		if (Input.GetButtonDown("Jump"))
		{
			// Clears both goals so neither character keeps a half-finished step after the swap.
			char1.goalTile = null;
			char2.goalTile = null;
			
			if (char1.activeControl)
			{
				char2.follow = false;
				char2.SetViewActive(true);
				
				char1.follow = true;
				char1.SetViewActive(false);
			}
			else
			{
				char1.follow = false;
				char1.SetViewActive(true);
				
				char2.follow = true;
				char2.SetViewActive(false);
			}
			
			StageHandler.PlayClip(Resources.Load("Audio/swap player") as AudioClip);
		}
	}
	
	public void InitTiles()
	{
		tileList = new StageTile[rowNum][];
		
		for (int row=0; row<rowNum; row++)
		{
			tileList[row] = new StageTile[colNum];
			
			for (int col=0; col<colNum; col++)
			{
				// Expects names in the form CreateTiles assigns, for example "Tile_2_3" for row 2,
				// column 3.
				tileList[row][col] = GameObject.Find("Tile_" + row.ToString() + "_" + col.ToString()).GetComponent<StageTile>();
			}
		}
	}
	
	public void CreateTiles()
	{
		GameObject tiles = new GameObject();
		tiles.name = "Tiles";
		tiles.transform.parent = this.transform;
		
		for (int row = 0; row<rowNum; row++)
		{
			float y = START_Y - TILE_INTERVAL_Y * row;
			
			for (int col = 0; col<colNum; col++)
			{
				// Example: row 2, column 3 is placed at x = 4.8, y = -3.2.
				float x = START_X + TILE_INTERVAL_X * col;
				
				GameObject newGo = Instantiate(tilePrefab, new Vector3(x, y, START_Z), Quaternion.identity) as GameObject;
				newGo.name = "Tile_" + row.ToString() + "_" + col.ToString();
				StageTile newTile = newGo.GetComponent<StageTile>();
				
				newTile.row = row;
				newTile.col = col;
				
				newGo.transform.parent = tiles.transform;
			}
		}
	}
	
	private void InitCharacters()
	{
		Vector3 startPosition = startTile.transform.position;	
		
		GameObject newGo = Instantiate(charPrefab1, new Vector3(startPosition.x, startPosition.y, CHAR_ZPOS), Quaternion.identity) as GameObject;
		Character ch1 = newGo.GetComponent<Character>();
		ch1.currentTile = startTile;
		ch1.stageHandler = this;
		char1 = ch1;
		
		newGo = Instantiate(charPrefab2, new Vector3(startPosition.x, startPosition.y, CHAR_ZPOS), Quaternion.identity) as GameObject;
		Character ch2 = newGo.GetComponent<Character>();
		ch2.currentTile = startTile;
		ch2.stageHandler = this;
		char2 = ch2;
		
		ch1.partner = ch2;
		ch2.partner = ch1;
	}
	
	public StageTile GetTile(int row, int col)
	{
		// Example: with colNum 5, column 4 plus a right step gives 5, which returns null.
		if (row < 0 || row == rowNum || col < 0 || col == colNum)
		{
			return null;
		}
		 
		return tileList[row][col];
	}
	
	/// <summary>
	/// Uses globalPlayer, which is set only in Awake.
	/// </summary>
	public static void PlayClip(AudioClip clip)
	{
		globalPlayer.PlayOneShot(clip);
	}
}
