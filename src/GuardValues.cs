/*
 * Turns a guard's world position into a map cell and an offset within it, moves it back to the
 * centre of its cell, and maps a shape name to animator flags. The cell grid is the one
 * LevelData.Awake places tiles on: columns 0.4 apart from x = -5.6 and rows 0.44 apart down from y
 * = 3.52. Offsets are the distance from the cell centre in hundredths of a unit. setAnim uses the
 * Animator fetched in Awake, so it needs the guard to have woken first.
 */
using UnityEngine;

public class GuardValues : MonoBehaviour {

	public string action;
	public string Shape;
	public string lastLeftRight;
	public int hasGold;
	public int holePosX;
	public int holePosY;
	public Animator anim;

	// The tile and offsets always follow the transform.
	public int posX { get { return getPosX(); } }
	public int posY { get { return getPosY(); } }
	public int xOffset { get { return getXOffset(); } }
	public int yOffset { get { return getYOffset(); } }

	void Awake () {
		anim = GetComponent<Animator>();
	}

	public int getPosX()
	{
		// For example, x = -4.7 gives (0.9) / 0.4 = 2.25, which rounds to column 2.
		return (int)System.Math.Round((gameObject.GetComponent<Transform>().position.x+5.6f)/0.4f);
	}

	public int getPosY()
	{
		return (int)System.Math.Round((3.52f-gameObject.GetComponent<Transform>().position.y)/0.44f);
	}

	public int getXOffset()
	{
		// For x = -4.7 in column 2, the centre is -4.8, so the offset is 0.1 * 100 = 10.
		return (int)System.Math.Round((gameObject.GetComponent<Transform>().position.x - (-5.6f + (0.4f * getPosX())))*100);
	}

	public int getYOffset()
	{
		// The sign is flipped so that a positive offset means below the centre. For y = 3.40 in
		// row 0, 3.40 - 3.52 = -0.12, which becomes 12.
		return (-(int)System.Math.Round((gameObject.GetComponent<Transform>().position.y - (3.52f - (getPosY () * 0.44f)))*100));
	}

	public void MoveToXCenter()
	{
		// The y position is kept and z is reset to 0.
		gameObject.GetComponent<Transform>().position = new Vector3(-5.6f+(0.4f*getPosX()), gameObject.GetComponent<Transform>().position.y, 0);
	}

	public void MoveToYCenter()
	{
		gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x, 3.52f-(0.44f*getPosY()), 0);
	}

	public void setAnim(string shape)
	{
		// All nine flags are cleared first so that at most one stays set. A shape not in the
		// switch leaves them all off.
		foreach (string flag in new string[] {"climb", "leftrun", "rightrun", "leftclimb", "rightclimb", "fallleft", "fallright", "leftshake", "rightshake"})
		{
			anim.SetBool(flag, false);
		}
		switch (shape)
		{
			case "runUpDn": anim.SetBool("climb", true); break;
			case "runLeft": anim.SetBool("leftrun", true); break;
			case "runRight": anim.SetBool("rightrun", true); break;
			case "barLeft": anim.SetBool("leftclimb", true); break;
			case "barRight": anim.SetBool("rightclimb", true); break;
			case "fallLeft": anim.SetBool("fallleft", true); break;
			case "fallRight": anim.SetBool("fallright", true); break;
		}
	}
}
