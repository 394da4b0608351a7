/*
 * Drives one of two grid characters: the one under control reads the input axes each frame, picks
 * a neighbouring tile through StageHandler.GetTile and glides to it, while the other trails its
 * partner freely. Update, CheckDirection and Move form a loop in which new input is read only once
 * the current goal tile is reached. SetViewActive switches which character is controlled and, for
 * the main one, the camera's visible layers and the fog. AddDetect and SubDetect keep a counter
 * that drives the sense mark.
 */
using UnityEngine;

[System.Serializable]
public struct MoveData
{
	public MoveDirection direction;
	/// <summary>
	/// Signed step of one tile: -1 or +1 along the axis, or 0 when there is no input.
	/// </summary>
	public int distance;
	
	public MoveData(MoveDirection direction, int distance)
	{
		this.direction = direction;
		this.distance = distance;
	}
}

/// <summary>
/// Relies on StageHandler setting currentTile, stageHandler and partner right after instantiation,
/// before Start runs.
/// </summary>
public class Character : MonoBehaviour {
	public const float MOVE_TOLERANCE = 0.0001F;
	
	/// <summary>
	/// Together with PARTNER_STOP_DISTANCE this gives hysteresis: following starts beyond 0.8 units
	/// and ends within 0.2, so a trailing character does not start and stop every frame.
	/// </summary>
	public const float PARTNER_FOLLOW_DISTANCE = 0.8F;
	public const float PARTNER_STOP_DISTANCE = 0.2F;
	public const float ZPOS_FRONT = -1.0F;
	public const float ZPOS_BACK = -0.5F;
	
	public float moveSpeed;
	public StageTile currentTile;
	public StageTile goalTile;
	
	public StageHandler stageHandler;
	
	public bool activeControl;
	public Camera childCamera;
	public Character partner;
	public GameObject blindFog;
	public bool follow;
	public bool main;
	public bool dead;
	public GameObject activeMark;
	public GameObject potionMark;
	public GameObject senseMark;
	public int detectedNum;
	
	private tk2dSprite sprite;
	private tk2dSpriteAnimator anim;
	/// <summary>
	/// Last axis chosen by Move; the partner reads it to pick its own walk animation.
	/// </summary>
	private MoveDirection direction;

	// Use this for initialization
	void Awake () 
	{
		direction = MoveDirection.NONE;
			
		sprite = GetComponent<tk2dSprite>();
		anim = GetComponent<tk2dSpriteAnimator>();
		
		if (main)
		{
			// Only the main character gets a camera, so SetViewActive touches childCamera only
			// when main is set.
			childCamera = GetComponentInChildren<Camera>();
		}
	
	}
	
	void Start()
	{
		// Input has not been read yet here, so this usually yields NONE and sets goalTile to
		// currentTile, which the first Update then snaps onto.
		MoveData md = CheckDirection();
		Move(md);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (dead)
		{
			return;
		}
		else if (activeControl)
		{
			// check if goal tile is set -> move current tile to goal tile for smooth motion
			if (goalTile && ! goalTile.locked)
			{
				Vector3 currentPosition = this.transform.position;
				Vector3 goalPosition = goalTile.transform.position;
				
				if (Vector2.Distance(currentPosition, goalPosition) < MOVE_TOLERANCE)
				{
					// Snapping keeps the character's own z, which SetViewActive uses for front or
					// back depth.
					this.transform.position = new Vector3(goalPosition.x, goalPosition.y, currentPosition.z);
					currentTile = goalTile;
				}
				else
				{
					this.transform.position = Vector3.MoveTowards(currentPosition, 
																  new Vector3(goalPosition.x, goalPosition.y, currentPosition.z),
																  Time.deltaTime * moveSpeed);
					// Returns while still sliding, so the character commits to a full tile step
					// before new input counts.
					return;
				}
			}
			
			MoveData md = CheckDirection();
			
			if (md.direction == MoveDirection.HORIZONTAL)
			{
				if (md.distance > 0)
				{
					// A positive horizontal distance means moving to a higher column.
					sprite.FlipX = true;
				}
				else
				{
					sprite.FlipX = false;
				}
				
				PlayAnim("WalkSide");
			}
			else if (md.direction == MoveDirection.VERTICAL)
			{
				if (md.distance > 0)
				{
					PlayAnim("WalkDown");
				}
				else
				{
					PlayAnim("WalkUp");
				}
			}
			else
			{
				PlayAnim("Idle");
			}
			
			Move(md);
			
		} 
		else
		{
			// A character that is not under control moves toward its partner's position, not along
			// tiles, and takes the partner's currentTile so it is correct when control is swapped
			// back.
			if (follow)
			{
				if (Vector2.Distance(this.transform.position, partner.transform.position) > PARTNER_STOP_DISTANCE)
				{
					currentTile = partner.currentTile;
					Vector3 goalPosition = partner.transform.position;
					this.transform.position = Vector3.MoveTowards(this.transform.position, 
																  new Vector3(goalPosition.x, goalPosition.y, this.transform.position.z),
																  Time.deltaTime * moveSpeed);
				
					if (partner.direction == MoveDirection.HORIZONTAL)
					{
						if (this.transform.position.x < partner.transform.position.x)
						{
							sprite.FlipX = true;
						}
						else
						{
							sprite.FlipX = false;
						}
						
						PlayAnim("WalkSide");
					}
					else if (partner.direction == MoveDirection.VERTICAL)
					{
						// A higher y than the partner means the partner is below, so the follower
						// walks down.
						if (this.transform.position.y > partner.transform.position.y)
						{
							PlayAnim("WalkDown");
						}
						else
						{
							PlayAnim("WalkUp");
						}
					}
					else
					{
						PlayAnim("Idle");
					}
				}
				else
				{
					follow = false;
					
					if (! anim.IsPlaying("Idle"))
					{
						anim.Play("Idle");
					}
				}
			}
			else
			{
				if (Vector2.Distance(this.transform.position, partner.transform.position) > PARTNER_FOLLOW_DISTANCE)
				{
					follow = true;
				}
			}
		}
	}
	
	public void AddDetect()
	{
		if (main)
		{
			return;
		}
		
		// Counts overlapping detections so the mark stays shown until every one has been removed;
		// the main character ignores them.
		detectedNum++;
		senseMark.SetActive(true);
		StageHandler.PlayClip(Resources.Load("Audio/spider sense") as AudioClip);
	}
	
	public void SubDetect()
	{	
		if (main)
		{
			return;
		}
		
		detectedNum--;
		// Clamps at zero so an extra SubDetect cannot drive the count negative.
		detectedNum = detectedNum <= 0 ? 0 : detectedNum;
		
		if (detectedNum == 0)	
		{
			senseMark.SetActive(false);
		}
	}
	
	/// <summary>
	/// Checks the direction key is pressed.
	/// </summary>
	/// <returns>
	/// MoveData</returns>
	private MoveData CheckDirection()
	{
		float x = Input.GetAxis("Horizontal");
		float y = Input.GetAxis("Vertical");
		int distance = 0;
		MoveDirection direction = MoveDirection.NONE;
		
		if(x == 0 && y == 0)
		{
			return new MoveData(direction, distance);
		}
		
		// On a tie, for example x = y = 0.7, the vertical branch wins.
		if (Mathf.Abs(x) > Mathf.Abs(y))
		{
			if (x < 0)
			{
				distance = -1;
			}
			else
			{
				distance = 1;
			}
			
			direction = MoveDirection.HORIZONTAL;
		}
		else
		{
			if (y < 0)
			{
				// Down input (negative axis) raises the row, because StageHandler lays out rows
				// toward lower y. Example: y = -1 on row 2 makes the goal row 3.
				distance = 1;
			}
			else
			{
				distance = -1;
			}
			
			direction = MoveDirection.VERTICAL;
		}
		
		return new MoveData(direction, distance);
	}
	
	/// <summary>
	/// Move the specified character.
	/// </summary>
	/// <param name='moveData'>
	/// Move data.
	/// </param>
	private void Move(MoveData moveData)
	{
		direction = moveData.direction;
		
		if (direction == MoveDirection.HORIZONTAL)
		{
			// With direction NONE the else branch runs with distance 0, so the goal becomes the
			// current tile. GetTile returns null off the grid, which Update treats as no goal.
			goalTile = stageHandler.GetTile(currentTile.row, currentTile.col + moveData.distance);
		}
		else
		{
			goalTile = stageHandler.GetTile(currentTile.row + moveData.distance, currentTile.col);
		}
	}
	
	/// <summary>
	/// Sets the view active.
	/// </summary>
	/// <param name='active'>
	/// If set to <c>true</c> active.
	/// </param>
	public void SetViewActive(bool active)
	{
		activeControl = active;
		activeMark.SetActive(active);
		
		if (active)
		{
			// The two characters share a start tile, so depth separates the controlled one
			// (ZPOS_FRONT) from the other (ZPOS_BACK).
			transform.position = new Vector3(transform.position.x, transform.position.y, ZPOS_FRONT);
			
			if (main)
			{
				blindFog.SetActive(! active);
				
				// The controlled main character's camera renders the "See" layer; when not
				// controlled it renders "Blind", with the fog shown.
				childCamera.cullingMask =  1 << LayerMask.NameToLayer("See") | 1 << LayerMask.NameToLayer("Default");
			}
		}
		else
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, ZPOS_BACK);
			
			if (main)
			{
				blindFog.SetActive(! active);
				
				childCamera.cullingMask =  1 << LayerMask.NameToLayer("Blind") | 1 << LayerMask.NameToLayer("Default");
			}
		}
	}
	
	/// <summary>
	/// Plays the animation.
	/// </summary>
	/// <param name='clipName'>
	/// Clip name.
	/// </param>
	public void PlayAnim(string clipName)
	{
		// Skips Play when the clip is already running, so calling this every frame does not
		// restart the animation.
		if (! anim.IsPlaying(clipName))
		{
			anim.Play(clipName);
		}
	}
	
	public void CarryPotion()
	{
		potionMark.SetActive(true);
	}
}
