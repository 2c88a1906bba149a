/*
 * Handles a selection of one level entry. Free levels and test builds go straight to the info
 * panel. Other levels first load their cached bundles or download missing ones, but if a download
 * is already running a popup is shown instead. Initialize must run first to supply the scene name
 * and the entry whose display is updated during a download.
 */
using UnityEngine;
using System.Collections;

public class LevelSelect : MonoBehaviour {
    public ProgressBar progressBar;
    
    private string levelScene;
    private string cutscene;
    private LevelSelectionReference levelSelectionReference;
    
    public void Initialize(string _levelScene, string _cutscene, LevelSelectionReference _levelSelectRef) {
        levelScene = _levelScene;
        cutscene = _cutscene;
        levelSelectionReference = _levelSelectRef;
    }
    
    public void OnSelectLevel() {
        //Free or it's not touch play build, launch that sucker!
        if (LevelChecker.IsLevelFree(levelScene) || UnlockManager.IsTestNoBundleBuild) {
            ShowInfoScreen();
        } else {//Let's check to see if the bundles are cached locally
            // This checks whether every bundle for the scene is held locally before choosing
            // between loading and downloading.
            if (DlcManager.instance.AllBundlesCached(levelScene, true)) {
                Debug.Log("Getting cached bundles! " + levelScene + " Is a DL in progress? : " + ProgressBar.GetIsDownloadInProgress());
                if(DlcManager.instance.GetDownloadInProgress()) {
                    AlertPopUp.instance.InitializePopUp("downloadInProgress");   
                }
                else StartCoroutine("GetCachedBundles");
            } else { //Bummer, we don't have the bundle locally, download it!
                Debug.Log("No bundles cached! Must download level " + levelScene);
                if (DlcManager.instance.GetDownloadInProgress()) {
                    AlertPopUp.instance.InitializePopUp("downloadInProgress");   
                }
                else StartCoroutine("DownloadBundles");
            }
        }
    }
    
    private void ShowInfoScreen() {
        // Any running download is cancelled before the info panel opens.
        if(DlcManager.instance.GetDownloadInProgress()) {   
            DlcManager.instance.CancelDownload(); 
        }
        //Get the highest unlocked difficulty.
        int difficulty = PlayerPrefs.GetInt(levelScene + "_HighestDifficulty") + 1;
        if (difficulty < 2) difficulty = 1;
        //Get the info box.
        InfoSetup info = GameObject.Find("InfoBox").GetComponent<InfoSetup>();
        DifficultyScroller.unlockedDifficulty = difficulty;
        // The level index is the text after the first underscore minus one; for example "Level_3"
        // gives 2. A name without an underscore followed by a number makes this throw.
        info.ShowInfo(int.Parse(levelScene.Split('_')[1])-1);
    }
    
    private IEnumerator GetCachedBundles() {
        yield return StartCoroutine(DlcManager.instance.GetCachedBundles(levelScene));
        ShowInfoScreen();
    }
    
    private IEnumerator DownloadBundles() {
        levelSelectionReference.DownloadableLevel();
        progressBar.Initialize();
        // The success flag is set to true before the download starts, so ShowInfoScreen runs
        // afterwards unless the download coroutine clears the flag.
        DlcManager.instance.SetDownloadSuccessful(true);
        //Wait until it's finished...
        yield return StartCoroutine(DlcManager.instance.DownloadLevelBundles(levelScene));  
        //We're done, let's force progress bar to complete and destroy it.
        progressBar.ForceFinish();          
        // The entry returns to the activated look and the bar is finished whether or not the
        // download succeeded.
        levelSelectionReference.ActivateLevel(); 
        if (DlcManager.instance.WasDownloadSuccessful()) {
            ShowInfoScreen(); 
        }
    }
}
