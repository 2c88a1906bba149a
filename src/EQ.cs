/*
 * Animates an equaliser by scaling each bar's parent along z from an array of levels. Levels are
 * smoothed toward higher neighbours, decay over time, get random bumps when at zero, and are
 * clamped between 0 and the bar's original z scale. Spike and MaxSpike push levels to the top. On
 * the IOS and AndroidGalaxy platforms the component turns itself off before the array is created.
 */
using UnityEngine;

public class EQ : MonoBehaviour {
	
	public GameObject[] bars;
	
	private float[] freqLevels;
	private float offSet;
	private Transform[] barParents;
	
	private float originalScale;
	
	public bool isItActive = true;
	
	void Start () {
		
		if(TSGSystem.currentPlatform == TSGSystem.PlatformEnum.IOS || TSGSystem.currentPlatform == TSGSystem.PlatformEnum.AndroidGalaxy){
			enabled = false;
			return;
		}
		
		freqLevels = new float[bars.Length];
		barParents = new Transform[bars.Length];
		
		for(int i=0; i<freqLevels.Length; i++) {
			freqLevels[i] = 0f;
		}
		
		for(int i=0; i<barParents.Length; i++) {
			barParents[i] = bars[i].transform.parent;
		}
		
		originalScale = bars[0].transform.localScale.z;
		offSet = -originalScale; //(given original scale=80, min height = 0, max height = 7)
	}
	
	void Update () {
		for(int i=0; i<freqLevels.Length; i++) {
			
			//Horizontal Convolution Filter
			if(i > 0 && freqLevels[i] < freqLevels[i-1]) {
				// A lower level is averaged with a higher neighbour, e.g. 10 beside 30 becomes 20,
				// so peaks spread sideways.
				freqLevels[i] = (freqLevels[i] + freqLevels[i-1])/2;
			}
			
			if(i < freqLevels.Length-1 && freqLevels[i] < freqLevels[i+1]) {
				freqLevels[i] = (freqLevels[i] + freqLevels[i+1])/2;
			}
			// ------------------
				
			if(freqLevels[i] > 0) {
				freqLevels[i] -= Random.Range(50f,150f)*Time.deltaTime;
			} else if(isItActive) {
				freqLevels[i] += Random.Range(0f,8f);
			}

			if(freqLevels[i] < 0)
				freqLevels[i] = 0; //Clamp it
			
			if(freqLevels[i] > -offSet)
				freqLevels[i] = -offSet; //Clamp it

			float offsetScale = originalScale + (freqLevels[i] - offSet);
			Vector3 tempScale = barParents[i].localScale;
			tempScale.z = -(offsetScale-80)/37+1;
			
			barParents[i].localScale = tempScale;
		}
	}
	
	public void Spike(int freq) {
		// freq selects a block of three bars; freq 2 sets bars 6, 7 and 8 to near the top.
		freqLevels[freq*3] = -offSet- Random.Range(0f,9f);
		freqLevels[1+freq*3] = -offSet- Random.Range(0f,9f);
		freqLevels[2+freq*3] = -offSet- Random.Range(0f,9f);
	}
	
	public void MaxSpike() {
		for(int i=0; i<freqLevels.Length; i++) {
			freqLevels[i] = -offSet;
		}
	}
}
