/*
 * Moves the guard enemies across a tile map. On each frame that is neither paused nor stopped,
 * moveGuard picks a few guards in round-robin order and marks each guard's tile in the map's Act
 * layer. bestMove then picks an action for that guard: climbing out of a hole, falling when
 * unsupported, chasing along a clear row, or else the best route found by scanFloor through
 * scanDown and scanUp. guardMoveStep applies one step to the guard's Transform, re-reads its tile
 * and offsets, and handles gold, holes and animation. Coroutines time the climb out of a hole and
 * the end of a reborn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Guard : MonoBehaviour
{
	/// <summary>
	/// Cycles 0, 1, 2 and picks the column of movePolicy. It is incremented before use, so the
	/// first frame reads column 1.
	/// </summary>
	private int moveOffset = 0;
	/// <summary>
	/// Index of the guard last moved. It carries over between frames, so the round-robin resumes
	/// where the previous frame stopped.
	/// </summary>
	private int moveId = 0;
	/// <summary>
	/// Tile each guard occupied the last time its Act cell was updated, per guard index. A value of
	/// -1 means not recorded yet.
	/// </summary>
	public int[] previousTileX;
	public int[] previousTileY;
	/// <summary>
	/// Best action found by the current scanFloor pass. scanDown and scanUp overwrite it only with
	/// a strictly lower rating.
	/// </summary>
	private string bestPath = string.Empty;
	private int bestRating = 0;
	private int curRating = 0;
	/// <summary>
	/// Inclusive column bounds of the stretch the guard can walk from startX, set by scanFloor.
	/// </summary>
	private int leftEnd = 0;
	private int rightEnd = 0;
	/// <summary>
	/// Guard's tile at the start of scanFloor. It is read by scanDown and scanUp as the origin of
	/// every column scan.
	/// </summary>
	private int startX = 0;
	private int startY = 0;
	private int bornRndX = 0;
	/* control guard count */
	private int[,] movePolicy = {
		{ 0, 0, 0, },
		{ 0, 1, 1, },
		{ 1, 1, 1, },
		{ 1, 2, 1, },
		{ 1, 2, 2, },
		{ 2, 2, 2, },
		{ 2, 2, 3, },
		{ 2, 3, 3, },
		{ 3, 3, 3, },
		{ 3, 3, 4, },
		{ 3, 4, 4, },
		{ 4, 4, 4, },
	};
	/// <summary>
	/// Highest valid tile indices, inclusive. Neighbour reads at y + 1 or x + 1 are guarded by
	/// comparisons against these values.
	/// </summary>
	public int maxTileY = 15;
	public int maxTileX = 27;
	public int W2 = 20;
	public int H2 = 22;
	/// <summary>
	/// Sub-tile windows used for gold pickup, compared directly against xOffset and yOffset.
	/// </summary>
	public int W4 = 10;
	public int H4 = 11;
	/// <summary>
	/// World units added to the Transform per step. Offsets are compared against these times 100,
	/// so 0.03 gives a window of 3.
	/// </summary>
	public float xMove = 0.03f;
	public float yMove = 0.03f;
	/// <summary>
	/// Seconds a guard stays in a hole before its shake animation starts.
	/// </summary>
	public float climbOutTime = 2.5f;

	// Use this for initialization
	void Start ()
	{
		moveOffset = 0;
		moveId = 0;
		// Sized from guardCount at Start, so the guard count must be set before this component
		// starts.
		previousTileX = new int[LevelData.control.guardCount];
		previousTileY = new int[LevelData.control.guardCount];
		for (int i = 0; i < previousTileX.Length; i++) {
			previousTileX [i] = -1;
		}
		for (int i = 0; i < previousTileY.Length; i++) {
			previousTileY [i] = -1;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Guards stand still while the game is paused or under stop control.
		if (LevelData.control.isPause == false &&
		    LevelData.control.isStopControl == false) {
			moveGuard ();
		}
	}

	private void moveGuard ()
	{
		// With no guards there is nothing to index, and row 0 of movePolicy would move nobody
		// anyway.
		if (LevelData.control.guardCount == 0) {
			return;
		}

		if ((++moveOffset) >= 3) {
			moveOffset = 0;
		}

		int moveGuard = movePolicy [LevelData.control.guardCount, moveOffset];
		while ((moveGuard--) > 0) {
			// Wraps to guard 0, so over several frames every guard gets a turn.
			if (++moveId >= LevelData.control.guardCount) {
				moveId = 0;
			}

			GameObject o = LevelData.control.guardobjects [moveId];
			// Guards that are trapped or respawning are skipped, but they still use up one of this
			// frame's moves.
			if (o.GetComponent<GuardValues> ().action == "ACT_IN_HOLE" ||
				o.GetComponent<GuardValues> ().action == "ACT_REBORN")
				continue;
			
			// On a guard's first turn its current tile becomes the previous tile, so no stale cell
			// is cleared.
			if (previousTileX [moveId] == -1) {
				previousTileX [moveId] = o.GetComponent<GuardValues> ().posX;
			}
			if (previousTileY [moveId] == -1) {
				previousTileY [moveId] = o.GetComponent<GuardValues> ().posY;
			}

			// Marks the guard's own tile before it moves, so blocking checks that read Act see it
			// as occupied.
			LevelData.control.map [o.GetComponent<GuardValues> ().posX, o.GetComponent<GuardValues> ().posY].Act = "GUARD_T";
			guardMoveStep (moveId, bestMove (moveId));
			// The old cell is restored only when the guard has actually changed tiles during this
			// step.
			if (previousTileX [moveId] != o.GetComponent<GuardValues> ().posX ||
				previousTileY [moveId] != o.GetComponent<GuardValues> ().posY) {
				// A cell whose Base is BLOCK_T or HLADR_T becomes EMPTY_T, unless its Act is
				// BLOCK_T. Other cells fall back to their Base, except a GOLD_T base, which
				// becomes EMPTY_T.
				if (LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Act != "BLOCK_T" &&
				    (LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Base == "BLOCK_T" ||
				    LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Base == "HLADR_T")) {
					LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Act = "EMPTY_T"; // clear the original position
				} else { 
					if (LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Base != "GOLD_T") {
						LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Act = LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Base;
					} else {
						LevelData.control.map [previousTileX [moveId], previousTileY [moveId]].Act = "EMPTY_T";
					}
				}
				// Records the new tile so the next turn clears it correctly.
				previousTileX [moveId] = o.GetComponent<GuardValues> ().posX;
				previousTileY [moveId] = o.GetComponent<GuardValues> ().posY;
			}
		}		
	}

	/// <summary>
	/// Applies one step of act to guard id. The switch works out atCenter, which is true when the
	/// way ahead is blocked. A blocked move already at or past the tile centre becomes ACT_STOP. A
	/// moving guard off centre on the other axis also gets a centring action. The blocks below then
	/// shift the Transform and update state.
	/// </summary>
	private void guardMoveStep (int id, string act)
	{
		GameObject o = LevelData.control.guardobjects [id];
		int x = o.GetComponent<GuardValues> ().posX;
		int xoff = o.GetComponent<GuardValues> ().xOffset;
		int y = o.GetComponent<GuardValues> ().posY;
		int yoff = o.GetComponent<GuardValues> ().yOffset;
		string baseTile;
		string actTile;
		string xCenterAction = "ACT_STOP";
		string yCenterAction = "ACT_STOP";
		string xAnim = string.Empty;
		string yAnim = string.Empty;
		bool atCenter = false;
		string moveAct = act;

		// A climb-out ends once the planner asks the guard to stop.
		if (o.GetComponent<GuardValues> ().action == "ACT_CLIMB_OUT" && moveAct == "ACT_STOP") {
			o.GetComponent<GuardValues> ().action = "ACT_STOP";
		}

		/* actual moving step */
		switch (moveAct) {
		case "ACT_UP":
		case "ACT_DOWN":
		case "ACT_FALL":
			if (moveAct == "ACT_UP") {
				// Upward movement is blocked by the top row or by a BLOCK_T, SOLID_T, TRAP_T or
				// GUARD_T Act tile above.
				if (y <= 0 || LevelData.control.map [x, y - 1].Act == "BLOCK_T" || (actTile = LevelData.control.map [x, y - 1].Act) == "SOLID_T" || actTile == "TRAP_T" || actTile == "GUARD_T") {
					atCenter = true;
				} else {
					atCenter = false;
				}
				// climb out - guard uprised from hole
				if (yoff <= 0 && atCenter) {
					moveAct = "ACT_STOP";
				}
			} else {
				// Downward movement is blocked by the bottom row or by a BLOCK_T, SOLID_T or
				// GUARD_T Act tile below.
				if (y >= maxTileY || LevelData.control.map [x, y + 1].Act == "BLOCK_T" || (actTile = LevelData.control.map [x, y + 1].Act) == "SOLID_T" || actTile == "GUARD_T") {
					atCenter = true;
				} else{
					atCenter = false;
				}
				if (moveAct == "ACT_FALL" && o.GetComponent<GuardValues> ().yOffset < 0 && LevelData.control.map [x, y].Base == "BLOCK_T") {/* in hole */
					moveAct = "ACT_IN_HOLE";
					atCenter = true;
				} else if (o.GetComponent<GuardValues> ().yOffset >= 0 && atCenter) {
					moveAct = "ACT_STOP";
				}
			}

			// While moving vertically, a guard off its column centre is nudged back. A positive
			// xoff steps left and a negative one steps right.
			if (moveAct != "ACT_STOP") {
				if (xoff > 0) {
					xCenterAction = "ACT_LEFT";
				} else if (xoff < 0) {
					xCenterAction = "ACT_RIGHT";
				}
			}
		
			break;
		
		case "ACT_LEFT":
		case "ACT_RIGHT":
		
			if (moveAct == "ACT_LEFT") {
				// Horizontal movement is blocked by the map edge, by BLOCK_T, SOLID_T or GUARD_T
				// in Act, or by TRAP_T in Base.
				if (x <= 0 || LevelData.control.map [x - 1, y].Act == "BLOCK_T" || (actTile = LevelData.control.map [x - 1, y].Act) == "SOLID_T" || actTile == "GUARD_T" || LevelData.control.map [x - 1, y].Base == "TRAP_T") {
					atCenter = true;
				} else {
					atCenter = false;
				}
				if (xoff <= 0 && atCenter) {
					moveAct = "ACT_STOP";
				}
			} else {
				if (x >= maxTileX || LevelData.control.map [x + 1, y].Act == "BLOCK_T" || (actTile = LevelData.control.map [x + 1, y].Act) == "SOLID_T" || actTile == "GUARD_T" || LevelData.control.map [x + 1, y].Base == "TRAP_T") {
					atCenter = true;
				} else {
					atCenter = false;
				}
				if (xoff >= 0 && atCenter) {
					moveAct = "ACT_STOP";
				}
			}

			// While moving horizontally, a guard off its row centre is nudged back. A positive
			// yoff steps up and a negative one steps down.
			if (moveAct != "ACT_STOP") {
				if (yoff > 0) {
					yCenterAction = "ACT_UP";
				} else if (yoff < 0) {
					yCenterAction = "ACT_DOWN";
				}
			}
			break;
		}
		// Read before any movement, so the bar and animation checks use the tile the step began
		// on.
		baseTile = LevelData.control.map [x, y].Base;

		if (moveAct == "ACT_UP") {
			// After moving, the tile and offset are re-read through GuardValues, because the step
			// may have crossed into the next tile.
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x, o.GetComponent<Transform> ().position.y + yMove, 0.0f);
			y = o.GetComponent<GuardValues> ().getPosY ();
			yoff = o.GetComponent<GuardValues> ().getYOffset ();
			// When blocked, the guard snaps to the centre instead of passing it.
			if (atCenter && yoff < 0) {
				o.GetComponent<GuardValues> ().MoveToYCenter ();
			}
			// Calls dropGold only in the narrow window just after passing the centre, about once
			// per tile. With yMove 0.03 the window is yoff from -3 to 0.
			if (yoff <= 0 && yoff > -yMove * 100) {
				dropGold (id);
			}
			yAnim = "runUpDn";
		}

		if (yCenterAction == "ACT_UP") {
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x, o.GetComponent<Transform> ().position.y + yMove, 0.0f);
			y = o.GetComponent<GuardValues> ().getPosY ();
			yoff = o.GetComponent<GuardValues> ().getYOffset ();
			if (yoff < 0) {
				o.GetComponent<GuardValues> ().MoveToYCenter ();
			}
		}

		if (moveAct == "ACT_DOWN" || moveAct == "ACT_FALL" || moveAct == "ACT_IN_HOLE") {
			bool falling_bar = false;
			// On a bar, a negative yoff means the guard is below the bar line. ACT_DOWN from a bar
			// onto anything but a ladder becomes a fall.
			if (baseTile == "BAR_T") {
				if (yoff < 0) {
					falling_bar = true;
				} else if (moveAct == "ACT_DOWN" &&
				           y < maxTileY &&
				           LevelData.control.map [x, y + 1].Act != "LADDR_T") {
					moveAct = "ACT_FALL";
				}
			}
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x, o.GetComponent<Transform> ().position.y - yMove, 0.0f);
			y = o.GetComponent<GuardValues> ().getPosY ();
			yoff = o.GetComponent<GuardValues> ().getYOffset ();
			// A guard falling toward a bar that reaches its centre is snapped there and hangs on
			// the bar.
			if (falling_bar && yoff >= 0) {
				o.GetComponent<GuardValues> ().MoveToYCenter ();
				moveAct = "ACT_FALL_BAR";
			}
			if (atCenter && yoff > 0) {
				o.GetComponent<GuardValues> ().MoveToYCenter ();
			}
			// Same single-window check as the upward case, mirrored for downward steps.
			if (moveAct == "ACT_DOWN" && yoff >= 0 && yoff < yMove * 100) {
				dropGold (id);
			
			}
			// Inside a hole the guard keeps falling while yoff is negative. Once centred, any gold
			// is released: it goes on the tile above if that tile is empty, otherwise the gold
			// count is decreased. The hole timer then starts.
			if (moveAct == "ACT_IN_HOLE") {
				if (yoff < 0) {
					moveAct = "ACT_FALL";
				} else {
					/* drop gold under floor if any */
					if (o.GetComponent<GuardValues> ().hasGold > 0) {
						if (LevelData.control.map [x, y - 1].Base == "EMPTY_T") {
							gameObject.GetComponent<Runner> ().addGold (x, y - 1);
						} else {
							gameObject.GetComponent<Runner> ().decGold ();
						}
					}
					o.GetComponent<GuardValues> ().hasGold = 0;
					StartCoroutine (Fall_In_Hole (id));
					Sound.control.playSound ("trap");
				}
			}

			if (moveAct == "ACT_DOWN") {
				yAnim = "runUpDn";
			} else if (moveAct == "ACT_FALL_BAR") {
				// Bar and fall animations face the direction of the last horizontal move.
				if (o.GetComponent<GuardValues> ().lastLeftRight == "ACT_LEFT") {
					yAnim = "barLeft";
				} else {
					yAnim = "barRight";
				}
			} else if (moveAct == "ACT_FALL" && xAnim != "fallLeft" && xAnim != "fallRight") {
				if (o.GetComponent<GuardValues> ().lastLeftRight == "ACT_LEFT") {
					yAnim = "fallLeft";
				} else {
					yAnim = "fallRight";
				}
			}		
		}

		if (yCenterAction == "ACT_DOWN") {
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x, o.GetComponent<Transform> ().position.y - yMove, 0.0f);
			y = o.GetComponent<GuardValues> ().getPosY ();
			yoff = o.GetComponent<GuardValues> ().getYOffset ();
			if (yoff > 0) {
				o.GetComponent<GuardValues> ().MoveToYCenter ();
			}
		}

		if (moveAct == "ACT_LEFT") {
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x - xMove, o.GetComponent<Transform> ().position.y, 0.0f);
			x = o.GetComponent<GuardValues> ().getPosX ();
			xoff = o.GetComponent<GuardValues> ().getXOffset ();
			if (atCenter && xoff < 0) {
				o.GetComponent<GuardValues> ().MoveToXCenter ();
			}
			if (xoff <= 0 && xoff > -xMove * 100) {
				dropGold (id);
			}
			// The step-start tile picks the animation, so the bar pose is shown only while the
			// guard starts on a bar.
			if (baseTile == "BAR_T") {
				yAnim = "barLeft";
			} else {
				yAnim = "runLeft";
			}
		}
		if (xCenterAction == "ACT_LEFT") {
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x - xMove, o.GetComponent<Transform> ().position.y, 0.0f);
			x = o.GetComponent<GuardValues> ().getPosX ();
			xoff = o.GetComponent<GuardValues> ().getXOffset ();
			if (xoff < 0) {
				o.GetComponent<GuardValues> ().MoveToXCenter ();
			}
		}
		if (moveAct == "ACT_RIGHT") {
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x + xMove, o.GetComponent<Transform> ().position.y, 0.0f);
			x = o.GetComponent<GuardValues> ().getPosX ();
			xoff = o.GetComponent<GuardValues> ().getXOffset ();
			if (atCenter && xoff > 0) {
				o.GetComponent<GuardValues> ().MoveToXCenter ();
			}
			if (xoff >= 0 && xoff < xMove * 100) {
				dropGold (id);
			}
			if (baseTile == "BAR_T") {
				yAnim = "barRight";
			} else {
				yAnim = "runRight";
			}
		}
		if (xCenterAction == "ACT_RIGHT") {
			o.GetComponent<Transform> ().position = new Vector3 (o.GetComponent<Transform> ().position.x + xMove, o.GetComponent<Transform> ().position.y, 0.0f);
			x = o.GetComponent<GuardValues> ().getPosX ();
			xoff = o.GetComponent<GuardValues> ().getXOffset ();
			if (xoff > 0) {
				o.GetComponent<GuardValues> ().MoveToXCenter ();
			}
		}
		// Stopping keeps an ongoing climb-out state so that bestMove can continue it.
		if (moveAct == "ACT_STOP") {
			if (o.GetComponent<GuardValues> ().action != "ACT_STOP" && o.GetComponent<GuardValues> ().action != "ACT_CLIMB_OUT") {
				o.GetComponent<GuardValues> ().action = "ACT_STOP";
			}
		} else {
			// Keeps a climbing guard in ACT_CLIMB_OUT even while it physically moves up or
			// sideways.
			if (o.GetComponent<GuardValues> ().action == "ACT_CLIMB_OUT") {
				moveAct = "ACT_CLIMB_OUT";
			}
			// xAnim is never assigned here, so this applies yAnim whenever a step chose one.
			if (xAnim != yAnim) {
				o.GetComponent<GuardValues> ().setAnim (yAnim);
				o.GetComponent<GuardValues> ().Shape = yAnim;
			}
			o.GetComponent<GuardValues> ().action = moveAct;
			if (moveAct == "ACT_LEFT" || moveAct == "ACT_RIGHT") {
				o.GetComponent<GuardValues> ().lastLeftRight = moveAct;
			}
		}

		// Final tile and offsets after all the shifts of this step.
		x = o.GetComponent<GuardValues> ().getPosX ();
		y = o.GetComponent<GuardValues> ().getPosY ();
		xoff = o.GetComponent<GuardValues> ().xOffset;
		yoff = o.GetComponent<GuardValues> ().yOffset;

		// A guard that carries no gold picks up gold when near the tile centre horizontally or
		// vertically, or when standing above a ladder within H4.
		if (LevelData.control.map [x, y].Base == "GOLD_T" &&
		    o.GetComponent<GuardValues> ().hasGold == 0 &&
		    ((xoff == 0 && yoff >= 0 && yoff < H4) ||						/* center of gold */
		    (yoff == 0 && xoff >= 0 && xoff < W4) ||
		    (y < maxTileY && LevelData.control.map [x, y + 1].Base == "LADDR_T" && yoff < H4))) {	/* above, |_ H4 */
			// Random.Range with ints excludes the upper bound, so the countdown is 14 to 38 tile
			// crossings before dropGold tries to release it.
			o.GetComponent<GuardValues> ().hasGold = UnityEngine.Random.Range (14, 39);
			// remove gold
			gameObject.GetComponent<Runner> ().removeGold (x, y);
		}

		// Collision with the runner is checked after every single guard step, not once per frame.
		gameObject.GetComponent<Runner> ().checkCollision (gameObject.GetComponent<Runner> ().getPosX (), gameObject.GetComponent<Runner> ().getPosY ());

	}

	/// <summary>
	/// Remembers the hole tile, waits climbOutTime, plays the shake animation for 1 second, then
	/// asks climbOut to start the escape.
	/// </summary>
	IEnumerator Fall_In_Hole(int id)
	{
		LevelData.control.guardobjects [id].GetComponent<GuardValues> ().holePosX = LevelData.control.guardobjects [id].GetComponent<GuardValues> ().posX;
		LevelData.control.guardobjects [id].GetComponent<GuardValues> ().holePosY = LevelData.control.guardobjects [id].GetComponent<GuardValues> ().posY;
		yield return new WaitForSeconds (climbOutTime);
		if (LevelData.control.guardobjects [id].GetComponent<GuardValues> ().lastLeftRight == "ACT_LEFT") {
			LevelData.control.guardobjects [id].GetComponent<GuardValues> ().anim.SetBool ("leftshake", true);
		} else {
			LevelData.control.guardobjects [id].GetComponent<GuardValues> ().anim.SetBool ("rightshake", true);
		}
		yield return new WaitForSeconds (1f);
		climbOut (id);
	}

	/// <summary>
	/// hasGold encodes three states. Above 1 it counts down once per tile crossing. At 1 the gold
	/// is dropped on the first empty tile with support below, after which the value becomes -1.
	/// Below 0 it counts up to 0, and only 0 allows a new pickup. For example, 3 becomes 2, then 1,
	/// then a drop at -1, then 0.
	/// </summary>
	private void dropGold (int id)
	{
		GameObject o = LevelData.control.guardobjects [id];
		string actTile;

		bool drop = false;

		if (o.GetComponent<GuardValues> ().hasGold > 1) {
			o.GetComponent<GuardValues> ().hasGold--;
		} else if (o.GetComponent<GuardValues> ().hasGold == 1) {
			int x = o.GetComponent<GuardValues> ().posX;
			int y = o.GetComponent<GuardValues> ().posY;
			if (LevelData.control.map [x, y].Base == "EMPTY_T") {
				// A tile counts as supported when it is on the bottom row or the tile below has a
				// Base of BLOCK_T, SOLID_T or LADDR_T.
				if (y >= maxTileY || LevelData.control.map [x, y + 1].Base == "BLOCK_T" || (actTile = LevelData.control.map [x, y + 1].Base) == "SOLID_T" || actTile == "LADDR_T") { 
					drop = true;
				}
			}
			if (drop) {
				gameObject.GetComponent<Runner> ().addGold (x, y);
				o.GetComponent<GuardValues> ().hasGold = -1;
			}
		} else if (o.GetComponent<GuardValues> ().hasGold < 0) {
			o.GetComponent<GuardValues> ().hasGold++;
		}
	}

	/// <summary>
	/// A climb-out starts only if the guard is still on the recorded hole tile and that tile's Base
	/// is still BLOCK_T.
	/// </summary>
	private void climbOut (int id)
	{
		GameObject o = LevelData.control.guardobjects [id];
		int x = o.GetComponent<GuardValues> ().posX;
		int y = o.GetComponent<GuardValues> ().posY;
		if (LevelData.control.map [x, y].Base == "BLOCK_T" &&
		    o.GetComponent<GuardValues> ().posX == o.GetComponent<GuardValues> ().holePosX &&
		    o.GetComponent<GuardValues> ().holePosY == o.GetComponent<GuardValues> ().posY) {
			o.GetComponent<GuardValues> ().action = "ACT_CLIMB_OUT";
		}
	}

	private string bestMove (int id)
	{
		GameObject o = LevelData.control.guardobjects [id];
		int x = o.GetComponent<GuardValues> ().posX;
		int xoff = o.GetComponent<GuardValues> ().xOffset;
		int y = o.GetComponent<GuardValues> ().posY;
		int yoff = o.GetComponent<GuardValues> ().yOffset;
		string baseTile;
		string actTile;
		bool climboutFlag = false;

		baseTile = LevelData.control.map [x, y].Base;

		// While still on the hole's row the guard keeps climbing up. After that, climboutFlag
		// skips the falling test for this call.
		if (o.GetComponent<GuardValues> ().action == "ACT_CLIMB_OUT") {
			if (y == o.GetComponent<GuardValues> ().holePosY) {
				return "ACT_UP";
			}
			climboutFlag = true;
			if (o.GetComponent<GuardValues> ().posX != o.GetComponent<GuardValues> ().holePosX) {
				o.GetComponent<GuardValues> ().action = "ACT_LEFT";
			}
		}
		if (climboutFlag == false) {
			// A ladder, or being centred on a bar, counts as support.
			if (baseTile == "LADDR_T" || (baseTile == "BAR_T" && yoff == 0)) {
				;
			} else if (yoff < 0) {
				return "ACT_FALL";
			} else if (y < maxTileY) {
				// An EMPTY_T or RUNNER_T Act below means falling. BLOCK_T, SOLID_T, GUARD_T and
				// LADDR_T give support, and any other Act value below also means falling. The
				// bottom row never falls.
				actTile = LevelData.control.map [x, y + 1].Act;
				if (actTile == "EMPTY_T" || actTile == "RUNNER_T") {
					return "ACT_FALL";
				} else if (actTile == "BLOCK_T" || actTile == "SOLID_T" || actTile == "GUARD_T" || actTile == "LADDR_T") {
					;
				} else {
					return "ACT_FALL";
				}
			}
		}

		int rx = LevelData.control.Runner.GetComponent<Runner> ().getPosX ();
		int ry = LevelData.control.Runner.GetComponent<Runner> ().getPosY ();
		// Direct chase: when the runner is on the same row and not falling, the guard walks the
		// row toward the runner. Each tile must have a ladder or bar, or support below. A gap
		// stops the walk.
		if (y == ry && LevelData.control.Runner.GetComponent<Runner> ().moveStep != "ACT_FALL") {
			while (x != rx) {
				if (y < maxTileY) {
					actTile = LevelData.control.map [x, y + 1].Base;
				} else {
					// Below the bottom row is treated as solid ground.
					actTile = "SOLID_T";
				}
				baseTile = LevelData.control.map [x, y].Base;
				if (baseTile == "LADDR_T" || baseTile == "BAR_T" ||
					actTile == "SOLID_T" || actTile == "LADDR_T" || actTile == "BLOCK_T" || LevelData.control.map [x, y + 1].Act == "GUARD_T" || actTile == "BAR_T" || actTile == "GOLD_T") {
					if (x < rx) {
						x++;
					} else if (x > rx) {
						x--;
					}
				} else {
					break;
				}
			}
			// The guard reached the runner's column, so it moves toward the runner by tile. If
			// both share a tile it moves by sub-tile offset. For example, guard x 5 and runner x 8
			// gives ACT_RIGHT.
			if (x == rx) {
				string act;
				if (o.GetComponent<GuardValues> ().posX < rx) {
					act = "ACT_RIGHT";
				} else if (o.GetComponent<GuardValues> ().posX > rx) {
					act = "ACT_LEFT";
				} else if (o.GetComponent<GuardValues> ().xOffset < LevelData.control.Runner.GetComponent<Runner> ().getXOffset ()) {
					act = "ACT_RIGHT";
				} else {
					act = "ACT_LEFT";
				}
				return act;
			}
		}

		// With no clear row, the move comes from rating reachable ladders and drops.
		return scanFloor (id);
	}



	private string scanFloor (int id)
	{
		int x;
		int y;
		string actTile;
		string baseTile;

		x = startX = LevelData.control.guardobjects [id].GetComponent<GuardValues> ().posX;
		y = startY = LevelData.control.guardobjects [id].GetComponent<GuardValues> ().posY;

		// 255 is above every rating scanDown or scanUp can produce, which is at most 215. Any
		// scanned candidate therefore replaces ACT_STOP.
		bestRating = 255;
		curRating = 255;
		bestPath = "ACT_STOP";

		// Extends left while tiles are walkable. A wall stops before it. The first unsupported
		// tile is still included, so its drop is rated.
		while (x > 0) {
			actTile = LevelData.control.map [x - 1, y].Act;
			if (actTile == "BLOCK_T" || actTile == "SOLID_T") {
				break;
			}
			if (actTile == "LADDR_T" || actTile == "BAR_T" || 
				y >= maxTileY || 
				 ((baseTile = LevelData.control.map [x - 1, y + 1].Base) == "BLOCK_T" || baseTile == "SOLID_T" || baseTile == "LADDR_T")) {
				;
			} else {
				x--;
				break;
			}
			x--;
		}
		leftEnd = x;
		x = startX;

		// Mirror of the left extent, giving rightEnd.
		while (x < maxTileX) {
			actTile = LevelData.control.map [x + 1, y].Act;
			if (actTile == "BLOCK_T" || actTile == "SOLID_T") {
				break;
			}
			if (actTile == "LADDR_T" || actTile == "BAR_T" || y >= maxTileY || 
				((baseTile = LevelData.control.map [x + 1, y + 1].Base) == "BLOCK_T" || baseTile == "SOLID_T" || baseTile == "LADDR_T")) {
				;
			} else {
				x++;
				break;
			}
			x++;
		}
		rightEnd = x;

		/* already at floor, check below and above */
		x = startX;
		// The guard's own column is rated first with ACT_DOWN or ACT_UP. Because only strictly
		// lower ratings win, earlier candidates keep ties.
		if (y < maxTileY) {
			baseTile = LevelData.control.map [x, y + 1].Base;
			if (baseTile != "BLOCK_T" && baseTile != "SOLID_T") {
				scanDown (x, "ACT_DOWN");
			}
		}
		if (LevelData.control.map [x, y].Base == "LADDR_T") {
			scanUp (x, "ACT_UP");
		}

		string direction = "ACT_LEFT";
		x = leftEnd;
		// Scans from leftEnd toward startX, then from rightEnd back toward startX. A scan stops on
		// reaching startX, and the right side is skipped when rightEnd equals startX.
		do {
			if (x == startX) {
				if (direction == "ACT_LEFT" && rightEnd != startX) {
					direction = "ACT_RIGHT";
					x = rightEnd;
				} else {
					break;
				}
			}
			if (y < maxTileY) {
				baseTile = LevelData.control.map [x, y + 1].Base;
				if (baseTile != "BLOCK_T" && baseTile != "SOLID_T") {
					scanDown (x, direction);
				}
			}
			if (LevelData.control.map [x, y].Base == "LADDR_T") {
				scanUp (x, direction);
			}
			if (direction == "ACT_LEFT") {
				x++;
			} else {
				x--;
			}
		} while((direction == "ACT_LEFT" && x <= rightEnd) || (direction == "ACT_RIGHT" && x >= leftEnd));

		return bestPath;
	}

	/// <summary>
	/// Descends column x from startY until there is a floor below or the bottom row. It stops early
	/// at a non-empty tile (ladder or bar) with a side exit at or below the runner's row. The end
	/// row is rated as the horizontal distance on the runner's row, 100 plus the gap above it, or
	/// 200 plus the gap below it. For example, with runnerY 5, row 8 gives 203 and row 3 gives 102.
	/// </summary>
	private void scanDown (int x, string curPath)
	{
		int theY;
		string baseTile;
		int runnerY = LevelData.control.Runner.GetComponent<Runner> ().getPosY ();

		/* Scan down to find a new floor, or out of map */
		theY = startY;
		while ((theY < maxTileY) && 
			((baseTile = LevelData.control.map [x, theY + 1].Base) != "BLOCK_T" && baseTile != "SOLID_T")) { 
			if (LevelData.control.map [x, theY].Base != "EMPTY_T" && LevelData.control.map [x, theY].Base != "HLADR_T") {
				//  LADDER or BAR
				if (x > 0 && 
					(((baseTile = LevelData.control.map [x - 1, theY + 1].Base) == "BLOCK_T" || baseTile == "LADDR_T" || baseTile == "SOLID_T" || LevelData.control.map [x - 1, theY].Base == "BAR_T") && theY >= runnerY)) {
					break;
				}
				if (x < maxTileX && 
					(((baseTile = LevelData.control.map [x + 1, theY + 1].Base) == "BLOCK_T" || baseTile == "LADDR_T" || baseTile == "SOLID_T" || LevelData.control.map [x + 1, theY].Base == "BAR_T") && theY >= runnerY)) {
					break;
				}
			}
			theY++;
		}
		if (theY == runnerY) {
			curRating = System.Math.Abs (startX - x);
		} else if (theY > runnerY) {
			curRating = theY - runnerY + 200;
		} else {
			curRating = runnerY - theY + 100;
		}
		if (curRating < bestRating) {
			bestRating = curRating;
			bestPath = curPath;
		}
	}

	/// <summary>
	/// Climbs column x while the tile at theY is a ladder. It stops early where a side exit lies at
	/// or above the runner's row, and rates the end row like scanDown.
	/// </summary>
	private void scanUp (int x, string curPath)
	{
		int theY;
		string baseTile;
		int runnerY = LevelData.control.Runner.GetComponent<Runner> ().getPosY ();

		/* Scan up to find a new floor, or found an exit */
		theY = startY;
		while (theY > 0 && LevelData.control.map [x, theY].Base == "LADDR_T") {
			theY--;
			if (x > 0 && 
				(((baseTile = LevelData.control.map [x - 1, theY + 1].Base) == "BLOCK_T" || baseTile == "SOLID_T" || baseTile == "LADDR_T" || LevelData.control.map [x - 1, theY].Base == "BAR_T") && theY <= runnerY)) {
				break;
			}
			if (x < maxTileX && 
				(((baseTile = LevelData.control.map [x + 1, theY + 1].Base) == "BLOCK_T" || baseTile == "SOLID_T" || baseTile == "LADDR_T" || LevelData.control.map [x + 1, theY].Base == "BAR_T") && theY <= runnerY)) {
				break;
			}
		}
		if (theY == runnerY) {
			curRating = System.Math.Abs (startX - x);
		} else if (theY > runnerY) {
			curRating = theY - runnerY + 200;
		} else {
			curRating = runnerY - theY + 100;
		}
		if (curRating < bestRating) {
			bestRating = curRating;
			bestPath = curPath;
		}
	}

	private void initRnd ()
	{
		bornRndX = UnityEngine.Random.Range (0, maxTileX);
	}

	/// <summary>
	/// Returns the first guard index standing on tile (x, y), or -1 when none does.
	/// </summary>
	public int getGuardId (int x, int y)
	{
		for (int i = 0; i < LevelData.control.guardobjects.Count; i++) {
			if (LevelData.control.guardobjects [i].GetComponent<GuardValues> ().posX == x &&
				LevelData.control.guardobjects [i].GetComponent<GuardValues> ().posY == y) {
				return i;
			}
		}
		return -1;
	}

	public void guardReborn (int x, int y)
	{
		int id = getGuardId (x, y);
		// The respawn search starts on row 1.
		int hy = 1;
		// The search keeps picking random columns until it finds an empty tile. When the last column
		// comes up it moves down a row; nothing stops it looping on a board with no empty tile.
		int hx = UnityEngine.Random.Range (0, maxTileX + 1);
		while (LevelData.control.map[hx, hy].Act != "EMPTY_T") {
			hx = UnityEngine.Random.Range (0, maxTileX + 1);
			if (hx == maxTileX) {
				hy++;
			}
		}
		// A guard found at (x, y) is moved to the chosen empty tile and marked ACT_REBORN, so
		// moveGuard skips it.
		if (id > -1) {
			GameObject o = LevelData.control.guardobjects [id];
			o.GetComponent<GuardValues> ().action = "ACT_REBORN";
			// World position of tile (hx, hy): x is -5.6 + 0.4 * hx and y is 3.52 - 0.44 * hy. For
			// example, tile (0, 1) gives (-5.6, 3.08).
			Vector3 v = new Vector3 (-5.6f + hx * 0.4f, 3.52f - hy * 0.44f, 0.0f);
			LevelData.control.guardobjects [id].GetComponent<Transform> ().position = v;
		}

		StartCoroutine (rebornComplete (id));
	}

	/// <summary>
	/// After 0.1 seconds the guard is set to ACT_FALL, which lets moveGuard move it again and makes
	/// bestMove let it drop until supported.
	/// </summary>
	IEnumerator rebornComplete (int id)
	{
		yield return new WaitForSeconds (0.1f);

		LevelData.control.guardobjects[id].GetComponent<GuardValues>().action = "ACT_FALL";
		Sound.control.playSound ("born");
	}

	private void setRunnerDead ()
	{
		LevelData.control.reload ();
	}
}
