/*
 * Waits until the object's Animator has played its current clip through once, then turns the map
 * cell under it back into a solid block. Completion restores the full alpha of the cell's sprite,
 * handles whatever stood in the hole (a runner is killed, a guard gives up any gold it carried and
 * is reborn), and then destroys this object.
 */
using UnityEngine;

public class fillHoleObject : MonoBehaviour {

	// Use this for initialization
	private bool isFillCompleted;
	
	void Start () {
		isFillCompleted = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isFillCompleted)
			Filling();
		else
			FillComplete();
	}
	
	private void Filling()
	{
		// The fill counts as done once normalizedTime passes 1, the end of the clip's first loop.
		if(1 < gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime)
		{
			isFillCompleted = true;
		}
	}
	
	private void FillComplete()
	{
		int _posX = getPosX();
		int _posY = getPosY();	
		
		Debug.Log("Fill Completed !!");
		// The occupant is read before Act is overwritten because the switch below needs it.
		string occupant=LevelData.control.map[_posX,_posY].Act;
		LevelData.control.map[_posX,_posY].Act  = "BLOCK_T";
		
		//Set alpha to 1
		Color c = GameObject.Find(_posX+"_"+_posY).GetComponent<SpriteRenderer>().color;
		c.a = 1f;
		GameObject.Find(_posX+"_"+_posY).GetComponent<SpriteRenderer>().color = c;
		
		//If Runner or Guard came on the hole
		switch(occupant)
		{
			case "RUNNER_T":
				LevelData.control.Runner.GetComponent<Runner>().setRunnerDead();
				break;
			case "GUARD_T":
				// Only a non-negative id leads to handling the guard.
				int _guardId = LevelData.control.Runner.GetComponent<Guard>().getGuardId(_posX,_posY);
				
				if(_guardId>-1)
				{
					// A trapped guard carrying gold has its gold cleared and decGold is called on
					// the runner.
					if(LevelData.control.guardobjects[_guardId].GetComponent<GuardValues>().hasGold>0)
					{
						LevelData.control.Runner.GetComponent<Runner>().decGold();
						LevelData.control.guardobjects[_guardId].GetComponent<GuardValues>().hasGold = 0;
					}
					LevelData.control.Runner.GetComponent<Guard>().guardReborn(_posX,_posY);
					// Each guard caught this way adds one to the level's count.
					LevelData.control.gotGuardCount++;
				}
				break;
		}
		LevelData.control.map[_posX,_posY].Act = "BLOCK_T";
		Destroy(gameObject);
	}	
	public int getPosX()
	{
		return (int)System.Math.Round((gameObject.GetComponent<Transform>().position.x + (5.6f)) / 0.4f);
	}
	
	public int getPosY()
	{
		return (int)System.Math.Round(((3.52f- gameObject.GetComponent<Transform>().position.y) / 0.44f));
	}
	
}
