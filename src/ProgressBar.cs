/*
 * Shows DlcManager's total download progress as a tick sliding across this bar and as a percentage
 * label. One static flag, shared by every instance, marks a running download: OnEnable starts a
 * new run only when none is running, Update polls only while one is, and progress reaching 1.0
 * clears the flag and deactivates the bar.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	
	public GUITexture progressTick;
	public GUIText progressText;
	
	private float progressBarWidth;
	private float downloadProgress;
	private GUITexture myGuiTexture;
	
	private static bool isDownloadInProgress = false;
	
	void Awake () {
		myGuiTexture = GetComponent<GUITexture>();
		// The width is read once here in screen pixels and is used later to place the tick.
		progressBarWidth = myGuiTexture.GetScreenRect().width;
	}
	
	void OnEnable() {
		if(!isDownloadInProgress){
			Initialize();
		}
	}
	
	void Update () {
		if(!isDownloadInProgress){
			return;
		}
		
		downloadProgress = DlcManager.instance.GetTotalDownloadProgress();
		
		Rect newPixelInset = progressTick.pixelInset;		
		// The tick moves from -width/2 at 0 to +width/2 at 1; for example, a width of 200 at 0.25
		// gives -100 + 50 = -50.
		newPixelInset.x = -(progressBarWidth/2.0f) + (downloadProgress*progressBarWidth);		
		progressTick.pixelInset = newPixelInset;
		
		DisplayDownloadPercentage();
		
		if(downloadProgress >= 1.0f){
			Finish();
		}
	}
	
	public void Initialize() {
		InitializeTickPosition();
		Begin();
	}
	
	public void ForceFinish() {
		Finish();
	}
	
	private void InitializeTickPosition() {
		Rect newPixelInset = progressTick.pixelInset;		
		newPixelInset.x = -(progressBarWidth/2.0f);			
		progressTick.pixelInset = newPixelInset;
	}
	
	private void Begin() {
		isDownloadInProgress = true;
	}	
	
	private void Finish() {
		isDownloadInProgress = false;
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// This only clears the flag, so the bar stays visible while Update stops moving it.
	/// </summary>
	public static void Cancel() {
		isDownloadInProgress = false;
	}
	
	private void DisplayDownloadPercentage() {
		if(progressText == null){
			return;
		}
		
		// The cast truncates, so 0.999 shows 99%.
		int asInt = (int)(downloadProgress*100.0f);		
		progressText.text = "Loading - " + asInt.ToString() + "%";
	}
	
	public void SetText(string _text) {
		if(progressText == null){
			return;
		}		
		progressText.text = _text;
	}
	
	public static bool GetIsDownloadInProgress(){
		return isDownloadInProgress;
	}
	
}
