/*
 * Drives a boss health bar: the bar is scaled in x by the health fraction of its starting width
 * and shifted left, so it shrinks toward one end.
 */
using UnityEngine;

public class BossHP : MonoBehaviour {
	
	public GameObject bar;
	public TextMesh text;
	public GameObject box;
	
	private float defBarScale;
	
	void Start(){
		defBarScale = bar.transform.localScale.x;
	}
	
	public void SyncBar(float percentHP){
		// At percentHP 0.5 the bar sits at x -81.5 with half its default width.
		bar.transform.localPosition = new Vector3(-163*(1-percentHP),15,6);
		bar.transform.localScale = new Vector3(defBarScale*percentHP,0,2.5f);
	}
	
	public void SyncName(string _name){
		if(_name != string.Empty){
			text.GetComponent<TextMesh>().text = _name;
			return;
		}else{
			text.GetComponent<TextMesh>().text = "Boss";
			return;
		}
	}
	
	public void EnableIt(bool isEnable){
		
		if(defBarScale == 0){
			defBarScale = bar.transform.localScale.x;
		}
		
		if(isEnable){
			SyncBar(1f);
			gameObject.SetActiveRecursively(true);
		}else{
			gameObject.SetActiveRecursively(false);
		}
	}
}
