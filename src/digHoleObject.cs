using UnityEngine;

public class digHoleObject : MonoBehaviour {

	void Update () {
		// The dig is done once normalizedTime passes 1, the end of the clip's first loop.
		if(1 < gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime)
		{
			DigComplete();
		}
	}

	private void DigComplete()
	{
		// The hole object sits half a row above the dug brick, which is the row below the runner.
		int _posX = (int)System.Math.Round((gameObject.GetComponent<Transform>().position.x + (5.6f)) / 0.4f);
		int _posY = (int)System.Math.Round((3.52f - 0.22f - gameObject.GetComponent<Transform>().position.y) / 0.44f) + 1;
		LevelData.control.map[_posX,_posY].Act = "EMPTY_T";
		LevelData.control.isDigging = false;
		LevelData.control.Runner.GetComponent<Runner>().fillHole(_posX,_posY);
		Destroy(gameObject);
	}
}
