using UnityEngine;
using System.Collections;

/// <summary>
/// Ghost enemy that patrols along one tile row and chases a character that comes near. Touching a
/// character starts a fade that reloads the stage.
/// </summary>
public class Ghost : MonoBehaviour {
    /// <summary>
    /// Distance under which Patrol treats the goal tile as reached and snaps exactly onto it.
    /// </summary>
    public const float MOVE_TOLERANCE = 0.0001f;

    public float moveSpeed;

    public StageTile currentTile;
    public StageTile goalTile;
    /// <summary>
    /// Number of tiles walked before turning around; covered counts the tiles reached since the
    /// last turn. With range 3, reaching the third tile resets covered and flips distance.
    /// </summary>
    public int range;
    [HideInInspector]
    public int covered;
    /// <summary>
    /// Column step per tile, 1 (right) or -1 (left), added to currentTile.col to find the next
    /// tile.
    /// </summary>
    public int distance;


    public StageHandler stageHandler;

    public bool detect;
    public bool feel;
    public float detectRange;
    public float detectMultiplier;
    public Character targetChar;

    public bool kill;
    private tk2dSprite sprite;

    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (kill)
            return;

        // Hysteresis: feel turns on when either character is within detectRange *
        // detectMultiplier, but turns off only when both are beyond detectRange * 2. Each change
        // calls AddDetect or SubDetect once, so the calls stay paired.
        if (!feel)
        {
            if (Vector2.Distance(stageHandler.char1.transform.position, transform.position) <= detectRange * detectMultiplier
                || Vector2.Distance(stageHandler.char2.transform.position, transform.position) <= detectRange * detectMultiplier)
            {
                feel = true;
                stageHandler.char2.AddDetect();
            }
        }
        else if (Vector2.Distance(stageHandler.char1.transform.position, transform.position) > detectRange * 2 && Vector2.Distance(stageHandler.char2.transform.position, transform.position) > detectRange * 2)
        {
            feel = false;
            stageHandler.char2.SubDetect();
        }

        // char1 is checked first, so it wins when both characters are in range. A target stays set
        // until neither character is within detectRange.
        if (Vector2.Distance(stageHandler.char1.transform.position, transform.position) <= detectRange)
        {
            if (targetChar != stageHandler.char1)
            {
                targetChar = stageHandler.char1;
                detect = true;
            }
        }
        else if (Vector2.Distance(stageHandler.char2.transform.position, transform.position) <= detectRange)
        {
            if (targetChar != stageHandler.char2)
            {
                targetChar = stageHandler.char2;
                detect = true;
            }
        }
        else
        {
            detect = false;
            targetChar = null;
        }

        if (detect)
        {
            Stalk();
        }
        else
        {
            Patrol();
        }
	}

    /// <summary>
    /// Update calls this only while a target is set. The ghost moves in x and y but keeps its own
    /// z.
    /// </summary>
    void Stalk()
    {
        Vector3 playerPos = targetChar.transform.position;
        Vector3 pos = transform.position;

        transform.position = Vector3.MoveTowards(pos, new Vector3(playerPos.x, playerPos.y, pos.z), Time.deltaTime * moveSpeed);

        if (playerPos.x < pos.x)
        {
            sprite.FlipX = false;
        }
        else
            sprite.FlipX = true;

    }

    void Patrol()
    {
        if (covered == range)
        {
            covered = 0;
            distance = (distance == 1) ? -1 : 1;
        }


        //if walking right
        if (distance == 1)
        {
            sprite.FlipX = true;
        }
        else
            sprite.FlipX = false;

        // With no goal, this frame only picks the next tile. A missing or locked tile reverses
        // direction without counting toward range.
        if (!goalTile)
        {
            goalTile = stageHandler.GetTile(currentTile.row, currentTile.col + distance);
            if (!goalTile || goalTile.locked)
            {
                goalTile = null;
                distance = (distance == 1) ? -1 : 1;
            }
        }
        else
        {
            Vector3 pos = transform.position;
            Vector3 goalPos = goalTile.transform.position;

            transform.position = Vector3.MoveTowards(pos, new Vector3(goalPos.x, goalPos.y, pos.z), Time.deltaTime * moveSpeed);

            // pos is the position before this frame's move, so arrival is noticed one frame after
            // the goal is reached.
            if (Vector2.Distance(pos, goalPos) < MOVE_TOLERANCE)
            {
                currentTile = goalTile;
                goalTile = null;
                transform.position = new Vector3(goalPos.x, goalPos.y, pos.z);
                covered++;
            }
        }
    }


    void OnTriggerEnter(Collider other)
    {
        //kill players & reset stage
        if (StageHandler.home)
            return;

        Character character = other.gameObject.GetComponent<Character>();

        // The sound plays for any trigger that is not on the home stage, even one without a
        // Character.
        StageHandler.PlayClip(Resources.Load("Audio/monster hit") as AudioClip);

        if (character)
        {
            stageHandler.char1.dead = true;
            stageHandler.char2.dead = true;

            // Stops Update, so the ghost freezes while the screen fades.
            kill = true;

            iTween.CameraFadeAdd();

            Hashtable hash = new Hashtable();
            hash.Add("amount", 1f);
            hash.Add("time", 3f);
            // After the 3 second fade, iTween calls ResetScene on this object, which reloads the
            // current stage.
            hash.Add("oncomplete", "ResetScene");
            hash.Add("oncompletetarget", gameObject);

            iTween.CameraFadeTo(hash);
        }
    }

    public void ResetScene()
    {
        Application.LoadLevel(stageHandler.currentScene);
    }

    void OnDrawGizmosSelected()
    {
        // Editor-only view of the chase radius. The wider feel radius is not drawn.
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, detectRange);
    }
}
