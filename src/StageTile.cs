using UnityEngine;

/// <summary>
/// Grid cell with coordinates from CreateTiles; while locked, a character targeting it does not
/// move there.
/// </summary>
public class StageTile : MonoBehaviour {
	public int row;
	public int col;
	public bool locked;
}
