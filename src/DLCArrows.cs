/*
 * Steps the holder's DLC page index by one, keeping it between 0 and maxDLC minus 1; the dlc
 * argument is not read.
 */
using UnityEngine;

public class DLCArrows : MonoBehaviour {
	
	public LevelSelectionHolder holder;
	
	public void NextPage(int dlc)
	{
		if(holder.dlcSelection < holder.maxDLC-1){
			holder.dlcSelection++;
		}
	}
	
	public void PrevPage(int dlc)
	{
		if(holder.dlcSelection > 0){
			holder.dlcSelection--;
		}
	}
	
}
