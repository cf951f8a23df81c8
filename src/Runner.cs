/*
 * Moves the player character on a tile grid and keeps the shared LevelData map of Base and Act
 * strings in step with where it stands. Each frame Update reads input into keyAction, then
 * moveRunner decides whether the runner falls or which move the nearby tiles allow, and hands that
 * step to runnerMoveStep. runnerMoveStep moves the transform, picks the animation and sounds,
 * collects gold and looks for guards. Positions become tile indices plus offsets from the tile
 * centre in hundredths of a world unit, and most rules compare those offsets with zero or with
 * quarter-tile limits. Digging, refilling, gold, hidden ladders, death and level change go through
 * the LevelData, Settings and Sound singletons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;



public class Runner : MonoBehaviour
{
	/// <summary>
	/// Static reference to the single live runner, set in Awake.
	/// </summary>
	public static Runner control;
	/// <summary>
	/// Action last applied by runnerMoveStep; each new action is compared with it so the fall and
	/// landing sounds play only when the action changes.
	/// </summary>
	public string RunnerAction;
    /// <summary>
    /// Current animation shape. runnerMoveStep resets the animator only when the new shape differs
    /// from it, and digHole sets it to digLeft or digRight.
    /// </summary>
    public string RunnerShape;
	/// <summary>
	/// Last horizontal action, ACT_LEFT or ACT_RIGHT. It decides which way the fall and bar shapes
	/// face, and any other value faces right.
	/// </summary>
	public string lastLeftRight;
    /// <summary>
    /// Largest row and column indices, inclusive, so showHideLaddr scans 16 rows by 28 columns.
    /// Edge checks compare with these before reading a neighbouring cell.
    /// </summary>
    public int maxTileY = 15;
    public int maxTileX = 27;
    /// <summary>
    /// Tile sizes that checkCollision uses to put the runner and the guards on one scale: tile
    /// index times size plus offset.
    /// </summary>
    public int tileW = 44;
    public int tileH = 40;
    /// <summary>
    /// Half and quarter tile sizes in offset units. A tile is 0.4 by 0.44 world units, which is 40
    /// by 44 hundredths, giving 20/22 and 10/11.
    /// </summary>
    public int W2 = 20;
    public int H2 = 22;
    public int W4 = 10;
    public int H4 = 11;
    /// <summary>
    /// World units moved per frame on each axis, which is 3 offset units. A runner 2 units past the
    /// centre therefore lands at -1, and it is snapped to 0 where it must stop.
    /// </summary>
    public float xMove = 0.03f;
    public float yMove = 0.03f;
	/// <summary>
	/// Tile held at the start of the frame, and -1 until the first Update. After moving, Update
	/// compares the runner's tile with it to find the cell whose Act must be restored.
	/// </summary>
	public int previousTileX = -1;
    public int previousTileY = -1;

    private Animator anim;
	public List<GameObject> holeobjects;
	public List<GameObject> fillholeobjects;
	/// <summary>
	/// Pending command. Key presses overwrite it and nothing clears a direction, so the last
	/// direction pressed keeps driving moveRunner. A dig is reset to ACT_STOP once it has been
	/// handled.
	/// </summary>
	public string keyAction;
	public string moveStep;
	/// <summary>
	/// Prefabs that digHole spawns for each dig side and that delayFillHole spawns when a hole
	/// refills.
	/// </summary>
	public GameObject DigHoleRight;
	public GameObject DigHoleLeft;
	public GameObject FillHole;
    private static Dictionary<string, int> actionMap;

	/// <summary>
	/// The first instance becomes control, and any later one destroys its own GameObject.
	/// </summary>
	private void Awake()
	{
		if (control == null)
			control = this;
		else if (control != this)
			Destroy(gameObject);
	}

    // Start is called before the first frame update
    void Start()
    {
		anim = GetComponent<Animator> ();
        // No value of nextShape is ever "fall", so the first step that is not a stop always sets
        // an animator flag.
        RunnerShape = "fall";
    }

    // Update is called once per frame
    void Update()
    {
        // Recorded before any movement, so the check after moveRunner can tell when the runner has
        // changed tile.
        previousTileX = getPosX();
        previousTileY = getPosY();

		// With a joystick, LevelData.getJoystickInput is called. Otherwise button flags set
		// keyAction in the order up, down, left, right, and keyAction stays as it was when none is
		// pressed.
		if (Settings.control.IsJoystick == true) {
			LevelData.control.getJoystickInput ();
		} else {
			if (LevelData.control.isUpButtonPress == true) {
				keyAction = "ACT_UP";
			} else if (LevelData.control.isDownButtonPress == true) {
				keyAction = "ACT_DOWN";
			} else if (LevelData.control.isLeftButtonPress == true) {
				keyAction = "ACT_LEFT";
			} else if (LevelData.control.isRightButtonPress == true) {
				keyAction = "ACT_RIGHT";
			}
		}
		// Dig buttons are checked after the directions, so a dig press overrides any direction
		// chosen this frame.
		if (LevelData.control.isDigLeftButtonPress == true) {
			keyAction = "ACT_DIG_LEFT";
		} else if (LevelData.control.isDigRightButtonPress == true) {
			keyAction = "ACT_DIG_RIGHT";
		}


        // The cell the runner stood in at the start of the frame is marked as occupied before the
        // move.
        LevelData.control.map[getPosX(),getPosY()].Act = "RUNNER_T";
        // Movement is frozen while a dig is under way, after control has been stopped and during
        // pause. The tile bookkeeping around it still runs.
        if (LevelData.control.isDigging == false && LevelData.control.isStopControl == false && LevelData.control.isPause == false) {
            moveRunner();
        }
        // When the runner has left a cell, that cell's Act goes back to its Base. Cells whose Base
        // is BLOCK_T or HLADR_T are the exception and become EMPTY_T.
        if ((previousTileX != getPosX()) || (previousTileY != getPosY()))
        {
            if ((LevelData.control.map[previousTileX, previousTileY].Base == "BLOCK_T") || (LevelData.control.map[previousTileX, previousTileY].Base == "HLADR_T"))
            {
                LevelData.control.map[previousTileX, previousTileY].Act = "EMPTY_T";
            }
            else
            {
                LevelData.control.map[previousTileX, previousTileY].Act = LevelData.control.map[previousTileX, previousTileY].Base;
            }
        }
		// Once all gold is taken, reaching row 0 exactly centred vertically ends the level.
		// Setting isStopControl first stops this from firing again on later frames.
		if ((LevelData.control.isStopControl==false) && (LevelData.control.goldComplete == true && getPosY() == 0 && getYOffset() == 0))
		{
			Sound.control.playSound("pass");
			LevelData.control.isStopControl = true;
			StartCoroutine(goNextLevel());
		}
    }
    IEnumerator goNextLevel()
    {
		// Level counts from 1, so level 1 uses index 0. The guard count is saved only when it
		// beats the stored best for that level.
		if (LevelData.control.gotGuardCount > Settings.control.levelGotGuard[(Settings.control.Level)-1])
		{
			Settings.control.levelGotGuard[(Settings.control.Level)-1] = LevelData.control.gotGuardCount;
			Settings.control.Save();
		}
        // Waits one second after the pass sound, then LevelData loads the next level.
        yield return new WaitForSeconds(1.0f);

		LevelData.control.NextLevel();
    }

    /// <summary>
    /// A collider tagged guard kills the runner, separately from the tile-based guard checks.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "guard")
        {
            setRunnerDead();
        }
    }

    /// <summary>
    /// Clears all nine animator flags so that just one can be set afterwards. runnerMoveStep and
    /// digHole both call it before setting a new shape.
    /// </summary>
    private void resetAnim()
    {
        anim.SetBool("rightclimb", false);
        anim.SetBool("leftclimb", false);
        anim.SetBool("digholeleft", false);
        anim.SetBool("digholeright", false);
        anim.SetBool("rightrun", false);
        anim.SetBool("leftrun", false);
        anim.SetBool("climb", false);
        anim.SetBool("fallleft", false);
        anim.SetBool("fallright", false);
    }

    /// <summary>
    /// Tile column from world x. Column 0 is centred at x = -5.6 and columns are 0.4 apart, rounded
    /// to the nearest, so x = -4.7 gives 2.25, which rounds to 2.
    /// </summary>
    public int getPosX()
    {
        return (int)Math.Round((gameObject.GetComponent<Transform>().position.x+5.6f)/0.4f);
    }

    /// <summary>
    /// Tile row from world y, counting downward. Row 0 is centred at y = 3.52 and rows are 0.44
    /// apart, so y = 2.2 gives row 3.
    /// </summary>
    public int getPosY()
    {
        return (int)Math.Round((3.52f-gameObject.GetComponent<Transform>().position.y)/0.44f);
    }

	public int getPosX(GameObject obj)
	{
		return (int)Math.Round((obj.GetComponent<Transform>().position.x+5.6f)/0.4f);
	}

	public int getPosY(GameObject obj)
	{
		return (int)Math.Round((3.52f-obj.GetComponent<Transform>().position.y)/0.44f);
	}

	/// <summary>
	/// Horizontal distance from the current column's centre in hundredths, positive to the right.
	/// At x = -4.75 the column is 2, whose centre is -4.8, so the offset is 5.
	/// </summary>
	public int getXOffset()
	{
		return (int)Math.Round((gameObject.GetComponent<Transform>().position.x - (-5.6f + (0.4f * getPosX())))*100);
	}

	/// <summary>
	/// Vertical distance from the row centre in hundredths. The sign is flipped so that positive
	/// means below centre, like the rows: y = 2.25 is in row 3 and gives -5, which is above centre.
	/// </summary>
	public int getYOffset()
	{
		return (-(int)Math.Round((gameObject.GetComponent<Transform>().position.y - (3.52f - (getPosY () * 0.44f)))*100));
	}

	/// <summary>
	/// Tells whether one yMove step would put the runner in another row. "Up" tests the row at y +
	/// yMove, and any other string tests y - yMove.
	/// </summary>
	public bool IfYPositionChanged(string action)
	{
		if (action == "Up")
		{
			return ((int)Math.Round((3.52f-gameObject.GetComponent<Transform>().position.y)/0.44f)
				!= (int)Math.Round((3.52f-gameObject.GetComponent<Transform>().position.y-yMove)/0.44f));
		}
		else
		{
			return ((int)Math.Round( (3.52f-gameObject.GetComponent<Transform>().position.y)/0.44f)
				!= (int)Math.Round( (3.52f-gameObject.GetComponent<Transform>().position.y+yMove)/0.44f) );
		}
	}

	/// <summary>
	/// The same test for columns: "Right" tests x + xMove, and anything else tests x - xMove.
	/// </summary>
	public bool IfXPositionChanged(string action)
	{
		if (action == "Right")
		{
			return ((int)Math.Round((gameObject.GetComponent<Transform>().position.x+5.6f)/0.4f) 
				!= (int)Math.Round((gameObject.GetComponent<Transform>().position.x+xMove+5.6f)/0.4f));
		}
		else
		{
			return ((int)Math.Round((gameObject.GetComponent<Transform>().position.x+5.6f)/0.4f)
				!= (int)Math.Round((gameObject.GetComponent<Transform>().position.x-xMove+5.6f)/0.4f));
		}
	}

	/// <summary>
	/// Picks this frame's step. It first decides whether the runner must fall, then which pressed
	/// move the nearby tiles allow. stayCurrPos tells runnerMoveStep that the runner must stop at
	/// this tile's centre instead of going past it.
	/// </summary>
	private void moveRunner()
	{
        int posX;
        int posY;
        int xOffset;
        int yOffset;
        string action;
        bool stayCurrPos;
        string nextToken;


		posX = getPosX();
		posY = getPosY();
		xOffset = getXOffset();
		yOffset = getYOffset();

		// determine if runner is falling
        if ((LevelData.control.map[posX,posY].Base=="LADDR_T")||
			((LevelData.control.map[posX,posY].Base=="BAR_T") && (yOffset==0)))
		{
			// A runner on a ladder, or hanging exactly centred on a bar, never falls.
			action = "STATE_OK_TO_MOVE";
		}
		else if (yOffset<0)
		{
			// A runner above the row centre with neither of those is still in the air.
			action = "STATE_FALLING";
		}
		else if (posY < maxTileY)
		{
			// At or below centre, the tile below decides. Brick, ladder, solid and a guard hold
			// the runner up, and EMPTY_T or any other value lets it fall. The bottom row always
			// holds it.
			nextToken = LevelData.control.map [posX, posY + 1].Act;
			if ( nextToken == "EMPTY_T")
			{
				action = "STATE_FALLING";
				UnityEngine.Debug.Log ("nextToken:EMPTY_T" );
			}
			else if( (nextToken == "BLOCK_T") || (nextToken == "LADDR_T") || (nextToken == "SOLID_T"))
			{
				action = "STATE_OK_TO_MOVE";
			}
			else if (nextToken == "GUARD_T")
			{
				action = "STATE_OK_TO_MOVE";
				UnityEngine.Debug.Log ("nextToken:GUARD_T" );
			}
			else
			{
				action = "STATE_FALLING";
				UnityEngine.Debug.Log ("nextToken not GUARD_T" );
			}
		}
		else
		{
			action = "STATE_OK_TO_MOVE";
		}
		UnityEngine.Debug.Log (action);

		// if falling then continue to fall
		if (action == "STATE_FALLING")
		{
			// A fall stops at the row centre on the bottom row, or when the tile below is brick,
			// solid or a guard. Otherwise it goes on through the centre.
			if ((posY >= maxTileY) 
				|| (   ((nextToken=LevelData.control.map[posX,posY+1].Act) == "BLOCK_T") 
				|| (nextToken=="SOLID_T") || (nextToken=="GUARD_T") )) 
			{
				stayCurrPos = true;
			} 
			else {
				stayCurrPos = false;
			}

			runnerMoveStep(moveStep = "ACT_FALL",stayCurrPos);
		} 
		else 
		{		
			// Defaults to no move with a stop at the centre. These apply when no case below allows
			// a step, or when keyAction matches none of the cases.
			moveStep = "ACT_STOP";
			stayCurrPos = true;
			switch (keyAction)
			{
			case "ACT_UP":
				// Up is blocked at row 0, or under brick, solid or trap tiles.
				if ((posY <= 0) 
					|| ( ((nextToken=LevelData.control.map[posX,posY-1].Act) == "BLOCK_T") 
					|| (nextToken=="SOLID_T") || (nextToken=="TRAP_T") )) 
				{
					stayCurrPos = true;
				} 
				else {
					stayCurrPos = false;
				}
		
				// Just below the centre of a tile that is not a ladder, standing on a ladder top,
				// up still steps, and stayCurrPos makes it stop at the centre. For example,
				// yOffset 5 moves to 2, then to -1, and is snapped to 0.
				if ((posY > 0) && (LevelData.control.map [posX, posY ].Base != "LADDR_T")
					&& (yOffset < H4) && (yOffset > 0)
					&& (LevelData.control.map [posX, posY+1 ].Base == "LADDR_T")) 
				{
					stayCurrPos = true;
					moveStep = "ACT_UP";
				} 
				else if ((LevelData.control.map [posX, posY ].Base == "LADDR_T")
					|| ((yOffset > 0) && (LevelData.control.map [posX, posY+1 ].Base == "LADDR_T")))
				{
					if ((yOffset > 0) || (stayCurrPos == false))
					{
						moveStep = "ACT_UP";	
					}
				} 
				break;
			case "ACT_DOWN":
				// Down is blocked at the bottom row or above brick or solid. Unlike up and the
				// sideways moves, a trap below does not block it.
				if ((posY >= maxTileY) 
					|| ( ((nextToken=LevelData.control.map[posX,posY+1].Act) == "BLOCK_T") 
					|| (nextToken=="SOLID_T") )) 
				{
					stayCurrPos = true;
				} 
				else {
					stayCurrPos = false;
				}
		
				// A negative yOffset still lets a blocked down move run, so the runner reaches the
				// centre before it stops.
				if ((yOffset < 0) || (stayCurrPos == false))
				{
						moveStep = "ACT_DOWN";	
				}
				break;
			case "ACT_LEFT":
				if ((posX <= 0) 
					|| ( ((nextToken=LevelData.control.map[posX-1,posY].Act) == "BLOCK_T") 
					|| (nextToken=="SOLID_T") || (nextToken=="TRAP_T") )) 
				{
					stayCurrPos = true;
				} 
				else {
					stayCurrPos = false;
				}

				// A blocked side still allows moving back toward the centre. xOffset > 0 means
				// right of centre, so a left step is taken and runnerMoveStep stops it at 0.
				if ((xOffset > 0) || (stayCurrPos==false))
				{
					moveStep = "ACT_LEFT";	
				}
				UnityEngine.Debug.Log( moveStep + "," + stayCurrPos);
				break;
			case "ACT_RIGHT":
				// Mirror of left: right is blocked at the last column or by brick, solid or trap,
				// and a negative xOffset still lets the runner reach the centre.
				if ((posX >= maxTileX) 
					|| ( ((nextToken=LevelData.control.map[posX+1,posY].Act) == "BLOCK_T") 
					|| (nextToken=="SOLID_T") || (nextToken=="TRAP_T") )) 
				{
					stayCurrPos = true;
				} 
				else {
					stayCurrPos = false;
				}
				if ((xOffset < 0) || (stayCurrPos==false))
				{
					moveStep = "ACT_RIGHT";
				}
				break;
			case "ACT_DIG_LEFT":
			case "ACT_DIG_RIGHT":
				// A valid dig first centres the runner on both axes, then starts the hole, and an
				// invalid one just stops. The reset makes one press dig once, and return skips the
				// runnerMoveStep call below.
				if (ok2Dig(keyAction))
				{	
					runnerMoveStep(keyAction, stayCurrPos);
					digHole(keyAction);

				}
				else
				{
					runnerMoveStep("ACT_STOP", stayCurrPos);
				}
				keyAction = "ACT_STOP";
                return;
			}
			runnerMoveStep(moveStep, stayCurrPos);
		}		
	}

    /// <summary>
    /// Applies one step. It moves the transform by xMove or yMove, snaps to the centre when the
    /// runner must stop and has passed it, and sets shape, animator and sounds. Then it collects
    /// gold and checks for guards. Position is read again after each change because later steps
    /// depend on the new offsets.
    /// </summary>
    private void runnerMoveStep(string action, bool stayCurrPos)
    {
        int posX;
        int posY;
        int xOffset;
        int yOffset;
        string tile;
        string currShape;
        string nextShape;
        string yCenterAction;
        string xCenterAction;


		posX = getPosX();
		posY = getPosY();
		xOffset = getXOffset();
		yOffset = getYOffset();
        nextShape = currShape = RunnerShape;
        yCenterAction = xCenterAction = "ACT_STOP";

        // Vertical steps also move one step toward the column centre, and sideways steps toward
        // the row centre. Digs snap both axes at once.
        switch (action)
        {
		case "ACT_DIG_LEFT":
		case "ACT_DIG_RIGHT":
			MoveToXCenter ();
			MoveToYCenter ();
            break;
		case "ACT_UP":
		case "ACT_DOWN":
		case "ACT_FALL":
			if (xOffset > 0)
			{
                xCenterAction = "ACT_LEFT";
			} 
			else if (xOffset < 0)
			{
				xCenterAction = "ACT_RIGHT";
			}
			break;
		case "ACT_LEFT":
		case "ACT_RIGHT":
			if (yOffset > 0)
			{
				yCenterAction = "ACT_UP";
			} 
			else if (yOffset < 0)
			{
				yCenterAction = "ACT_DOWN";
			}
			break;
        };

        tile = LevelData.control.map[posX,posY].Base;

        if (action == "ACT_UP")
        {
			gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform> ().position.x, gameObject.GetComponent<Transform> ().position.y + yMove, 0);
			yOffset = getYOffset ();
            // With stayCurrPos set, passing above the centre (a negative offset) is snapped back
            // to it.
            if ((stayCurrPos == true) && (yOffset<0))
            {
                MoveToYCenter();
            }
            nextShape = "runUpDn";
		}

		// const. Runner move to center when offset < zero.
		if (yCenterAction == "ACT_UP")
		{
			gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x, gameObject.GetComponent<Transform>().position.y+yMove, 0);
			yOffset = getYOffset ();
			// A 3-unit step can overshoot the centre, so it snaps there; otherwise the next frame
			// would move the runner back the other way.
			if (yOffset<0)
			{
				MoveToYCenter();
			}
		}

        if ((action == "ACT_DOWN") || (action == "ACT_FALL"))
        {
			// Marks a runner dropping into a bar tile from above its centre. Once a step reaches
			// or passes the centre it is snapped there and the action becomes ACT_FALL_BAR, so the
			// runner hangs.
			bool fallBar = false;
			if (tile == "BAR_T")
			{
				if (yOffset<0)
				{
					fallBar = true;
				} 
				else if ((action == "ACT_DOWN") && (posY < maxTileY) && (LevelData.control.map [posX, posY + 1].Act != "LADDR_T"))
				{
					action = "ACT_FALL";
				}
			}
			gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x, gameObject.GetComponent<Transform>().position.y-yMove, 0);
			yOffset = getYOffset ();
			if (fallBar == true)
			{
				if (yOffset >= 0)
				{
					MoveToYCenter();
					action = "ACT_FALL_BAR";
				}
			}
			else if ((stayCurrPos == true) && (yOffset > 0))
            {
                MoveToYCenter();
            }
            if (action == "ACT_DOWN")
            {
                nextShape = "runUpDn";
            }
            else
            {
				// When the runner lands on a guard and sits lower in its cell than the guard does
				// in its own, it is placed exactly one row (0.44) above the guard. Only a
				// non-negative id from the Guard component on this object is used.
				if ((posY < maxTileY) && (LevelData.control.map[posX,posY+1].Act == "GUARD_T"))
				{
					int guardId = gameObject.GetComponent<Guard> ().getGuardId (posX, posY + 1);
					if ((guardId > -1)
						&& (getYOffset () > LevelData.control.guardobjects [guardId].GetComponent<GuardValues> ().yOffset))
					{
						gameObject.GetComponent<Transform> ().position = new Vector3 (gameObject.GetComponent<Transform> ().position.x,
							LevelData.control.guardobjects [guardId].GetComponent<Transform> ().position.y + 0.44f, 0);
					}
				}
                if (action == "ACT_FALL_BAR")
                {
                    if (lastLeftRight == "ACT_LEFT")
                    {
                        nextShape = "barLeft";
                    }
                    else
                    {
                        nextShape = "barRight";
                    }
                }
                else
                {
					if (lastLeftRight == "ACT_LEFT")
					{
						nextShape = "fallLeft";
					}
					else
					{
						nextShape = "fallRight";
					}
                }
            }
        }

		// const. runner move to center when offset > zero
		if (yCenterAction == "ACT_DOWN")
		{
			gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x, gameObject.GetComponent<Transform>().position.y-yMove, 0);
			yOffset = getYOffset ();
			if (yOffset>0)
			{
				MoveToYCenter();
			}
		}


        if (action == "ACT_LEFT")
        {

            gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x - xMove, gameObject.GetComponent<Transform>().position.y, 0);
			xOffset = getXOffset ();
			if ((stayCurrPos == true) && (xOffset<0))
			{
				MoveToXCenter();
			}
            // tile was read before the step, so the shape reflects the starting cell.
            if (tile == "BAR_T")
            {
                nextShape = "barLeft";
            }
            else
            {
                nextShape = "runLeft";
            }
        }

		// const. move runner to center when offset < zero
		if (xCenterAction == "ACT_LEFT")
		{
			gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x - xMove, gameObject.GetComponent<Transform>().position.y, 0);
			xOffset = getXOffset ();
			if (xOffset<0)
			{
				MoveToXCenter();
			}
		}

        if (action == "ACT_RIGHT")
        {
            gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x + xMove, gameObject.GetComponent<Transform>().position.y, 0);
			xOffset = getXOffset ();
			if ((stayCurrPos == true) && (xOffset>0))
			{
				MoveToXCenter();
			}

			if (tile == "BAR_T")
            {
                nextShape = "barRight";
            }
            else
            {
                nextShape = "runRight";
            }
        }

		// const. move runner to center when offset > zero
		if (xCenterAction == "ACT_RIGHT")
		{
			gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x+xMove, gameObject.GetComponent<Transform>().position.y, 0);
			xOffset = getXOffset ();
			if (xOffset>0)
			{
				MoveToXCenter();
			}
		}


        // A stop after a fall plays the landing sound. A stop never changes the shape, so the
        // animator keeps its last flag.
        if (action == "ACT_STOP")
        {
			if (RunnerAction == "ACT_FALL")
			{
				Sound.control.stopSound ("fall");
				Sound.control.playSound ("down");
			}
			if (RunnerAction != "ACT_STOP")
			{
				RunnerAction = "ACT_STOP";
			}
        }
        else
        {
            
			// The animator changes only when the shape changes. Any shape other than the five
			// listed, which means the fall shapes, sets a fall flag facing lastLeftRight.
			if (currShape != nextShape)
			{
				resetAnim ();
				switch (nextShape)
				{
				case "runUpDn":
					anim.SetBool ("climb", true);
					break;
				case "runLeft":
					anim.SetBool ("leftrun", true);
					break;
				case "runRight":
					anim.SetBool ("rightrun", true);
					break;
				case "barLeft":
					anim.SetBool ("leftclimb", true);
					break;
				case "barRight":
					anim.SetBool ("rightclimb", true);
					break;
				default:
					if (lastLeftRight == "ACT_LEFT")
					{
						anim.SetBool ("fallleft", true);
					}
					else
					{
						anim.SetBool ("fallright", true);
					}				
					break;
				}

				RunnerShape = nextShape;
			}

            // The fall sound starts when a fall begins. Going from a fall to any other moving
            // action stops it and plays the landing sound.
            if (action != RunnerAction)
			{
				if (RunnerAction == "ACT_FALL") {
					Sound.control.stopSound ("fall");
					Sound.control.playSound ("down");
				} else if (action == "ACT_FALL") {
					Sound.control.playSound ("fall");
				}
            }

			if ((action == "ACT_LEFT") || (action == "ACT_RIGHT"))
			{
				lastLeftRight = action;
			}
			RunnerAction = action;
        }

		// Read again because the steps above have moved the runner.
		xOffset = getXOffset ();
		yOffset = getYOffset ();
		posX = getPosX();
		posY = getPosY();
        if (LevelData.control.map[posX,posY].Base == "GOLD_T" )
		{
			// Gold is taken near the cell centre: yOffset 0 to 10, or xOffset 0 to 9, or any
			// yOffset under 11 when a ladder is below. removeGold, the sound and decGold then
			// follow.
			if (  ((yOffset >= 0) && (yOffset<H4))
				|| ((xOffset >= 0) && (xOffset<W4))
				|| ((posY<maxTileY) && (LevelData.control.map[posX,posY+1].Base == "LADDR_T") && (yOffset < H4)))
			{
				removeGold(posX,posY);
				Sound.control.playSound("getGold");
				decGold();
				UnityEngine.Debug.Log( "gold = " +LevelData.control.goldCount);
			}
        }

		checkCollision (posX, posY);

    }

	/// <summary>
	/// Snaps to the centre of the row the runner now rounds into, which may not be the row it came
	/// from.
	/// </summary>
	public void MoveToYCenter()
	{
		gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x, 3.52f-(0.44f*getPosY()), 0);
	}

	/// <summary>
	/// Snaps to the centre of the column the runner now rounds into.
	/// </summary>
	public void MoveToXCenter()
	{
		gameObject.GetComponent<Transform>().position = new Vector3(-5.6f+(0.4f*getPosX()), gameObject.GetComponent<Transform>().position.y, 0);
	}

    /// <summary>
    /// A side dig needs the tile diagonally below on that side to have Act BLOCK_T, and the tile
    /// beside the runner to be EMPTY_T without gold. Edges are checked first so the reads stay in
    /// range, and any other action returns false.
    /// </summary>
    private bool ok2Dig(string nextMove)
    {
        int posX;
        int posY;
        bool ok = false;

        posX = getPosX();
        posY = getPosY();
        switch (nextMove)
        {
            case "ACT_DIG_LEFT":
				if ((posY < maxTileY) && (posX > 0) && (LevelData.control.map[posX-1,posY+1].Act == "BLOCK_T")
					&& (LevelData.control.map[posX-1,posY].Act == "EMPTY_T") && (LevelData.control.map[posX-1,posY].Base != "GOLD_T"))
                {
                    ok = true;
                }
                break;
            case "ACT_DIG_RIGHT":
				if ((posY < maxTileY) && (posX < maxTileX) && (LevelData.control.map[posX+1,posY+1].Act == "BLOCK_T")
					&& (LevelData.control.map[posX+1,posY].Act == "EMPTY_T") && (LevelData.control.map[posX+1,posY].Base != "GOLD_T"))
                {
                    ok = true;
                }
                break;
        }
        return ok;
    }

    private void digHole(string action)
    {
        int tileX;
        int tileY;

        if (action == "ACT_DIG_LEFT")
        {
            tileX = getPosX() - 1;
			tileY = getPosY();
            RunnerShape = "digLeft";
            resetAnim();
            anim.SetBool("digholeleft", true);
        }
        else
        {
			tileX = getPosX ()+1;
			tileY = getPosY();
            RunnerShape = "digRight";
            resetAnim();
            anim.SetBool("digholeright", true);
        }
		Sound.control.playSound("dig");

		// Hides the dug brick by making its sprite transparent. The brick is found by its name,
		// x_y, so digging left from (5,3) hides 4_4.
		var tempColor = GameObject.Find (tileX+"_"+(tileY+1)).GetComponent<SpriteRenderer>().color;
		tempColor.a = 0f;
		GameObject.Find (tileX+"_"+(tileY+1)).GetComponent<SpriteRenderer>().color = tempColor;
		// The hole effect goes on the dug column, half a tile below the runner's row centre, on
		// the edge of the brick row.
		Vector3 pos = new Vector3(-5.6f+tileX*0.4f, 3.52f-(tileY)*0.44f - 0.22f, 0);
		if ( action == "ACT_DIG_LEFT" )
		{
			Instantiate(DigHoleLeft, pos, transform.rotation);
		} 
		else
		{
			Instantiate(DigHoleRight, pos, transform.rotation);
		}
        // Update skips moveRunner for as long as this flag stays set.
        LevelData.control.isDigging = true;
    }

    /// <summary>
    /// Each call starts its own wait. After 7 seconds the FillHole prefab is spawned at the centre
    /// of tile (x, y).
    /// </summary>
    public void fillHole(int x, int y)
    {
        StartCoroutine(delayFillHole(x, y));
    }

    IEnumerator delayFillHole(int x, int y)
    {
        yield return new WaitForSeconds(7.0f);
		Vector3 pos = new Vector3(-5.6f+x*0.4f, 3.52f-y*0.44f, 0);
		Instantiate(FillHole, pos, transform.rotation);
    }
    private void moveFillHoleObj2Top()
    {
    }

	private void fillComplete()
	{
	}

    private void removeFillHoleObj(GameObject spriteObj)
    {
    }

    /// <summary>
    /// Lowers the shared count first. At zero or below, the hidden ladders are shown and the finish
    /// sound plays.
    /// </summary>
    public void decGold()
    {
        if (--LevelData.control.goldCount <= 0)
        {
            showHideLaddr();
			Sound.control.playSound ("goldFinish");
        }
    }

    /// <summary>
    /// Only the map Base is cleared here; the gold's own object is left as it is.
    /// </summary>
    public void removeGold(int x, int y)
    {
        LevelData.control.map[x, y].Base = "EMPTY_T";
    }

	/// <summary>
	/// Marks the Base and spawns a copy of LevelData.Chest at the tile centre, named x_y so that
	/// lookups by name can find it.
	/// </summary>
	public void addGold(int x, int y)
	{
		LevelData.control.map[x, y].Base = "GOLD_T";
		Vector3 pos = new Vector3(-5.6f+x*0.4f, 3.52f-y*0.44f, 0);
		var newGold = Instantiate(LevelData.control.Chest, pos, transform.rotation);
		newGold.name = x + "_" + y;
	}
    /// <summary>
    /// Shows every HLADR_T cell in the full grid: Base and Act become LADDR_T and the x_y sprite is
    /// made opaque. goldComplete is set whether or not any were found, which lets Update end the
    /// level at row 0. The return value tells whether any ladder appeared.
    /// </summary>
    public bool showHideLaddr()
    {
        bool flag = false;
        for (int y = 0; y < maxTileY + 1; y++)
        {
            for (int x = 0; x < maxTileX + 1; x++)
            {
                if ((LevelData.control.map[x, y].Base == "HLADR_T"))
                {
                    flag = true;
                    LevelData.control.map[x, y].Base = "LADDR_T";
                    LevelData.control.map[x, y].Act = "LADDR_T";
                    var tempColor = GameObject.Find (x + "_" + y).GetComponent<SpriteRenderer>().color;
                    tempColor.a = 1f;
                    GameObject.Find (x + "_" + y).GetComponent<SpriteRenderer>().color = tempColor;
                }
            }
        }
		LevelData.control.goldComplete = true;
        return flag;
    }
    /// <summary>
    /// Looks for a guard in the four neighbouring cells by Act, checking above, below, left and
    /// then right, and keeps the first hit. guardx stays -1 when none is found.
    /// </summary>
    public void checkCollision(int runnerX, int runnerY)
    {
        int guardx = -1;
        int guardy = -1;
        if ((runnerY > 0) && (LevelData.control.map[runnerX, runnerY - 1].Act == "GUARD_T"))
        {
            guardx = runnerX;
            guardy = runnerY - 1;
        }
        else if ((runnerY < maxTileY) && (LevelData.control.map[runnerX, runnerY + 1].Act == "GUARD_T"))
        {
            guardx = runnerX;
            guardy = runnerY + 1;
        }
        else if ((runnerX > 0) && (LevelData.control.map[runnerX - 1, runnerY].Act == "GUARD_T"))
        {
            guardx = runnerX - 1;
            guardy = runnerY;
        }
		else if ((runnerX < maxTileX) && (LevelData.control.map[runnerX + 1, runnerY].Act == "GUARD_T"))
		{
			guardx = runnerX + 1;
			guardy = runnerY;
        }

        if (guardx >= 0)
        {
            // Walks the guards in order and stops at the one on the found cell. Each guard before
            // it that is not in ACT_REBORN is measured against the runner.
            for(int i=0; i<LevelData.control.guardCount;i++)
            {
                if ((LevelData.control.guardobjects[i].GetComponent<GuardValues>().posX == guardx) &&
                    (LevelData.control.guardobjects[i].GetComponent<GuardValues>().posY == guardy))
                {
                    break;
                }
                if (LevelData.control.guardobjects[i].GetComponent<GuardValues>().action != "ACT_REBORN")
                {
                    // Tile index times tile size plus offset, so column 3 with xOffset 5 gives
                    // 3*44+5 = 137.
                    int posX = getPosX() * tileW + getXOffset();
                    int posY = getPosY() * tileH + getYOffset();
                    int cposX = LevelData.control.guardobjects[i].GetComponent<GuardValues>().posX * tileW + LevelData.control.guardobjects[i].GetComponent<GuardValues>().xOffset;
                    int cposY = LevelData.control.guardobjects[i].GetComponent<GuardValues>().posY * tileH + LevelData.control.guardobjects[i].GetComponent<GuardValues>().yOffset;
                    int xDiff = Math.Abs(posX - cposX);
                    int yDiff = Math.Abs(posY - cposY);

                    if ((xDiff <= W4 * 3) && (yDiff <= H4 * 3)) {
                    }
                }
            }
            
        }
    }
 
    /// <summary>
    /// Stops control first, so movement and the level-exit check halt, then reloads the level after
    /// half a second.
    /// </summary>
    public void setRunnerDead()
    {
		LevelData.control.isStopControl = true;
		Sound.control.playSound("dead");
		StartCoroutine(runnerDead());
    }

	IEnumerator runnerDead()
	{
		yield return new WaitForSeconds(0.5f);
		LevelData.control.reload();
	}

	/// <summary>
	/// Returns true when the guard on (x, y) is not in ACT_REBORN, and also when no guard is on
	/// that tile. The first guard that matches the tile decides the result.
	/// </summary>
	public bool guardAlive(int x, int y)
	{
		for(int i=0; i<LevelData.control.guardCount;i++)
		{
			if ((LevelData.control.guardobjects[i].GetComponent<GuardValues>().posX == x) &&
				(LevelData.control.guardobjects[i].GetComponent<GuardValues>().posY == y))
			{
				if (LevelData.control.guardobjects[i].GetComponent<GuardValues>().action != "ACT_REBORN")
				{
					return true;
				}
				return false;
			}
		}
		return true;
	}
}
