/// <summary>
/// The axis of a grid step. NONE when no direction is pressed.
/// </summary>
public enum MoveDirection
{
	NONE,
	HORIZONTAL,
	VERTICAL
}
