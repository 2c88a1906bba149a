/*
 * Loads a level through an intermediate BlankLoader scene. SetDestinationLevel stores the target,
 * falling back to TSGTitle when LevelChecker says it isn't owned, and loads BlankLoader; when that
 * scene arrives, OnLevelWasLoaded loads the target additively at low background priority. One
 * persistent instance survives scene loads and keeps the shared static texture, which ShowLoading
 * turns on and LoadLevelAsync hides once loading finishes.
 */
using UnityEngine;
using System.Collections;

public class ToLevelLoader : MonoBehaviour 
{
	public static string levelToLoad;
	private static GUITexture myTexture;
	private static ToLevelLoader instance = null;
	
	private void Awake()
	{
		if( instance != null && instance != this )
		{
			Destroy( gameObject );
			return;
		}
		
		instance = this;
		DontDestroyOnLoad( transform.gameObject );
		// Stored statically so the static ShowLoading can reach the texture without an instance
		// reference.
		myTexture = guiTexture;
	}
	
	public static ToLevelLoader GetInstance()
	{
		return instance;
	}
	
	private IEnumerator OnLevelWasLoaded( int pLevelLoaded )
	{
		if( Application.loadedLevelName == "BlankLoader" )
		{
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			yield return StartCoroutine( LoadLevelAsync() );
		}
	}
	
	public IEnumerator LoadLevelAsync()
	{
		AsyncOperation loadLevelAsync = Application.LoadLevelAdditiveAsync( levelToLoad );
		yield return loadLevelAsync;
		// The blank loader is removed only after the additive load completes, so it stays on
		// screen until the new level is in.
		BlankLoaderCamera.DestroyBlankLoader();
		if( myTexture )
		{
			myTexture.enabled = false;
		}
	}
	
	public static void ShowLoading()
	{
		if( myTexture )
		{
			myTexture.enabled = true;
			myTexture.color = new Color( 0.5f, 0.5f, 0.5f, 1 );
		}
	}
	
	public static void SetDestinationLevel( string _levelName  )
	{
		// Loading a new level means plz kill current TSGSystem.
		if( TSGSystem.GetInstance() )
		{
			TSGSystem.ResetInstance();
		}
		
		levelToLoad = _levelName;
		
		if( !LevelChecker.IsLevelOwned( levelToLoad ) )
		{
			levelToLoad = "TSGTitle";
		}
		
		Application.LoadLevel( "BlankLoader" );
	}
	
	public void PrintLoadedAssets(){
		Debug.Log("~~ after " + levelToLoad + " loaded!! ~~");
		Debug.Log("Object Count" + Resources.FindObjectsOfTypeAll(typeof(Object)).Length);
		Debug.Log("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
		Debug.Log("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
		Debug.Log("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
		Debug.Log("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
		Debug.Log("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
		Debug.Log("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
	}
}
