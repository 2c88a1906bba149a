/*
 * Downloads, caches and hands out the three asset bundles (scene, music, cutscene) that make up a
 * downloadable level. Awake keeps one persistent instance, builds the base URL and fills the
 * cutscene and level-name maps. Callers use AllBundlesCached to choose between
 * DownloadLevelBundles, which fetches each bundle through Unity's versioned cache while reporting
 * progress, and GetCachedBundles. Both end in AssignLevelBundles, which copies stored bundles into
 * the chosenLevel fields. storedAssetBundleDict, keyed by full URL, is shared by all of them, and
 * CancelDownload only sets a flag that the running download loop acts on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DlcManager : MonoBehaviour
{
	public static DlcManager instance = null;
	
	private const int CACHE_VERSION = 115;
	private const string BUILD_VERSION_CODE = "1100/";
	
	// Change this to test with local test downloads.
	private bool useTestURL = false;
	private string downloadDlcUrl = "http://dlc-host.example/";
	
	[HideInInspector]
	public AssetBundle chosenLevel_SceneBundle;
	[HideInInspector]
	public AssetBundle chosenLevel_MusicBundle;
	[HideInInspector]
	public AssetBundle chosenLevel_CutsceneBundle;
	
	private WWW download;
	private bool downloadSuccessful = false;
	private bool downloadCancelled = false;
	private float totalDownloadProgress = 0;
	private bool downloadInProgress = false;
	private bool isCurrentLevelDLC = false;
	
	/// <summary>
	/// Keyed by full bundle URL. After a cancel, an entry may hold a null bundle with dataIsValid
	/// false, which makes DownloadLevelBundles replace it.
	/// </summary>
	private Dictionary<string, CachedBundle> storedAssetBundleDict = new Dictionary<string, CachedBundle>();
	/// <summary>
	/// Maps a cutscene scene to the level whose bundles it uses, so cutscene requests resolve to
	/// the same three URLs.
	/// </summary>
	private Dictionary<string, string> cutsceneToSceneDict = new Dictionary<string, string>();
	private Dictionary<string, string> sceneToLevelNameDict = new Dictionary<string, string>();
	
	void Awake()
	{
		if( instance != null && instance != this )
		{
			Destroy( gameObject );
			return;
		}
		
		instance = this;
		
		UpdateDownloadURL();
		PopulateSceneDictionary();
		
		DontDestroyOnLoad( gameObject );
	}
	
	
	void UpdateDownloadURL()
	{
		if( useTestURL )
		{
			downloadDlcUrl += "test/";
		}
		
		downloadDlcUrl += "DLCPackages/";
		
		// For loading local versions of development...
		if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor )
		{
			downloadDlcUrl = "file://" + Application.dataPath + "/DLCPackages/";
		}
		
			downloadDlcUrl += "Android/";
		
		// Build tag should always be attached to URL...
		downloadDlcUrl += BUILD_VERSION_CODE;
		
		Debug.Log(downloadDlcUrl);
	}
	
	void PopulateSceneDictionary()
	{
		cutsceneToSceneDict.Add("Scene3", "TSG_3" );
		cutsceneToSceneDict.Add("Scene4", "TSG_4" );
		
		sceneToLevelNameDict.Add("Scene3", "Oogie Boogie");
		sceneToLevelNameDict.Add("TSG_3", "Oogie Boogie");
		sceneToLevelNameDict.Add("Scene4", "Winter Wonderland");
		sceneToLevelNameDict.Add("TSG_4", "Winter Wonderland");
	}
	
	/// <summary>
	/// True only if all three bundle URLs are in Unity's cache at CACHE_VERSION. With
	/// pRequireLocallyCache, each bundle must also be held in storedAssetBundleDict, so a level
	/// that is cached on disk but not yet loaded returns false.
	/// </summary>
	public bool AllBundlesCached( string pLevelName, bool pRequireLocallyCache )
	{
		string[] downloadURLList = new string[3];
		
		if( IsLevelCutscene( pLevelName ) )
		{
			pLevelName = GetLevelFromCutscene( pLevelName );
		}
		
		
		downloadURLList[ 0 ] = downloadDlcUrl + pLevelName + "_scenePackage.unity3d";
		downloadURLList[ 1 ] = downloadDlcUrl + pLevelName + "_musicPackage.unity3d";
		downloadURLList[ 2 ] = downloadDlcUrl + pLevelName + "_cutscenePackage.unity3d";
		
		for( int i = 0; i < downloadURLList.Length; ++i )
		{
			// If we cannot load a cached version of the bundle...
			if( !Caching.IsVersionCached( downloadURLList[i], CACHE_VERSION ) )
			{
				return false;
			}
			
			// If we can load a cached version, but it SHOULD be available locally, see if it is.
			if( pRequireLocallyCache && GetStoredBundle( downloadURLList[i] ) == null )
			{
				return false;
			}
		}
		
		Debug.Log("AllBundlesCached() for " + pLevelName +" is true");
		return true;
	}
	
	public IEnumerator DownloadLevelBundles( string pLevelName )
	{
		string[]	downloadUrl					= new string[ 3 ];
		float[]		currentDownloadProgress		= new float[ 3 ];
		
		if( IsLevelCutscene( pLevelName ) )
		{
			pLevelName = GetLevelFromCutscene( pLevelName );
		}
		
		downloadUrl[ 0 ] = downloadDlcUrl + pLevelName + "_scenePackage.unity3d";
		downloadUrl[ 1 ] = downloadDlcUrl + pLevelName + "_musicPackage.unity3d";
		downloadUrl[ 2 ] = downloadDlcUrl + pLevelName + "_cutscenePackage.unity3d";
		currentDownloadProgress[ 0 ] = 0;
		// Each bundle fills one third of the bar: at index 1 with download.progress 0.5,
		// totalDownloadProgress is 0.33 + 0.33*0.5 = 0.495.
		currentDownloadProgress[ 1 ] = 0.33f;
		currentDownloadProgress[ 2 ] = 0.67f;
		
		downloadInProgress = true;
		downloadCancelled = false;
		
		for( int i = 0; i < downloadUrl.Length; ++i )
		{
			if( storedAssetBundleDict.ContainsKey( downloadUrl[ i ] ) )
			{
				// Don't continue if the valid asset bundle is already loaded
				if( storedAssetBundleDict[ downloadUrl[ i ] ].dataIsValid )
				{
					continue;
				}
				else
				{
					// An invalid entry is destroyed and removed first, because StoreAssetBundle
					// ignores keys that already exist and would otherwise keep the stale entry.
					Destroy( storedAssetBundleDict[ downloadUrl[ i ] ].assetBundle );
					storedAssetBundleDict.Remove( downloadUrl[ i ] );
					Debug.Log( "Forced unload of <" + downloadUrl[ i ] + "> before loading a new bundle from same URL" );
				}
			}
			
			download = WWW.LoadFromCacheOrDownload( downloadUrl[ i ], CACHE_VERSION );
			while( ! download.isDone )
			{
				if( downloadCancelled )
				{
					// Marks bundles 0..i as invalid, including the one in flight, so the next call
					// reloads them; RemoveAssetBundle also clears downloadCancelled.
					RemoveAssetBundle( downloadUrl, i + 1 );
					download.Dispose();
		
					// If the list of bundles is to be changed at runtime, close off this Coroutine
					yield break;
				}
				
				totalDownloadProgress = currentDownloadProgress[ i ] + 0.33f * download.progress;
				
				yield return new WaitForEndOfFrame();
			}
			
			yield return download;
			
			// On failure the coroutine stops without assigning bundles, and bundles stored earlier
			// in this loop stay stored as valid.
			if( download.error != null || download.assetBundle == null )
			{
				if( download.error != null )
				{
					Debug.LogWarning( "Download error: " + download.error  + "\nErrored on URL: " + downloadUrl[ i ]);
				}
				else
				{
					Debug.Log( "Asset bundle is NULL on " + download.url + " for level " + pLevelName);
				}
				downloadSuccessful = false;
				totalDownloadProgress = 0;
				downloadInProgress = false;
				download.Dispose();
				yield break;
			}
			
			Debug.Log( "DONE downloading " + (i+1) + " of " + downloadUrl.Length + " bundles for " + pLevelName );
			StoreAssetBundle( downloadUrl[ i ], new CachedBundle( download.assetBundle, true ) );
		}
		
		AssignLevelBundles( pLevelName );
		downloadInProgress = false;
	}
	
	/// <summary>
	/// Expects the resolved level name, not a cutscene name. A missing URL logs a warning and
	/// leaves that chosenLevel field at its previous value.
	/// </summary>
	void AssignLevelBundles( string pLevelName )
	{
		string[] downloadURLList = new string[3];
		
		downloadURLList[ 0 ] = downloadDlcUrl + pLevelName + "_scenePackage.unity3d";
		downloadURLList[ 1 ] = downloadDlcUrl + pLevelName + "_musicPackage.unity3d";
		downloadURLList[ 2 ] = downloadDlcUrl + pLevelName + "_cutscenePackage.unity3d";
		
		if( storedAssetBundleDict.ContainsKey( downloadURLList[ 0 ] ) )
		{
			chosenLevel_SceneBundle = GetStoredBundle( downloadURLList[ 0 ] );
		}
		else
		{
			Debug.LogWarning( "Download was not found in stored assets: " + downloadURLList[0] );
		}
		
		if( storedAssetBundleDict.ContainsKey( downloadURLList[ 1 ] ) )
		{
			chosenLevel_MusicBundle = GetStoredBundle( downloadURLList[ 1 ] );
		}
		else
		{
			Debug.LogWarning( "Download was not found in stored assets: " + downloadURLList[1] );
		}
		
		if( storedAssetBundleDict.ContainsKey( downloadURLList[ 2 ] ) )
		{
			chosenLevel_CutsceneBundle = GetStoredBundle( downloadURLList[ 2 ] );
		}
		else
		{
			Debug.LogWarning( "Download was not found in stored assets: " + downloadURLList[2] );
		}
	}
	
	public IEnumerator GetCachedBundles( string pLevelName )
	{
		if( IsLevelCutscene( pLevelName ) )
		{
			pLevelName = GetLevelFromCutscene( pLevelName );
		}
		AssignLevelBundles( pLevelName );
		yield return 0;
	}
	
	/// <summary>
	/// Only sets flags; disposing the request and invalidating bundles happen in the
	/// DownloadLevelBundles loop the next time it checks downloadCancelled.
	/// </summary>
	public void CancelDownload()
	{
		downloadCancelled = true;
		downloadInProgress = false;
		downloadSuccessful = false;
		ProgressBar.Cancel();
		
		
		Debug.Log( "download cancelled" );
	}
	
	/// <summary>
	/// For the first _numBundles URLs, unloads any stored bundle together with its loaded objects
	/// and marks it invalid, or stores an invalid null placeholder for URLs not yet stored.
	/// </summary>
	private void RemoveAssetBundle( string[] _urls, int _numBundles )
	{
		downloadCancelled = false;
		
		for( int i = 0; i < _numBundles; ++i )
		{
			if( storedAssetBundleDict.ContainsKey( _urls[ i ] ) )
			{
				storedAssetBundleDict[ _urls[ i ] ].dataIsValid = false;
				storedAssetBundleDict[ _urls[ i ] ].assetBundle.Unload( true );
				
				Debug.Log( "REMOVING " + (i+1) + ": Asset at URL <" + _urls[ i ] + "> has been unloaded" );
			}
			else
			{
				StoreAssetBundle( _urls[ i ], new CachedBundle( null, false ) );
				Debug.Log("REMOVING " + (i+1) + ": RemoveAssetBundle() doesn't have key for < " + _urls[ i ] + "> so created a null'd one");
			}
		}
		
		Debug.Log("Finished removing asset bundles");
	}
	
	/// <summary>
	/// First store wins: a second store for the same URL is ignored, so an entry must be removed
	/// before it can be replaced.
	/// </summary>
	void StoreAssetBundle( string _url, CachedBundle _bundle )
	{
		if( storedAssetBundleDict.ContainsKey( _url ) )
		{
			return;
		}
		
		storedAssetBundleDict.Add( _url, _bundle );
	}
	
	// Helper Functions
	public void	SetDownloadSuccessful( bool _success )		{ downloadSuccessful	= _success; }
	public void SetIsLevelDLC( bool _isLevelDLC )			{ isCurrentLevelDLC		= _isLevelDLC; }
	
	AssetBundle GetStoredBundle( string _url )
	{
		if( !storedAssetBundleDict.ContainsKey( _url ) )
			return null;
		
		return storedAssetBundleDict[ _url ].assetBundle;
	}
	
	public bool IsLevelCutscene( string _level )
	{
		if( cutsceneToSceneDict.ContainsKey( _level ) )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for names missing from cutsceneToSceneDict, which is why callers
	/// check IsLevelCutscene first.
	/// </summary>
	public string GetLevelFromCutscene( string _level )		{ return cutsceneToSceneDict[ _level ]; }

	public string GetLevelNameFromScene( string _level )
	{
		if( !sceneToLevelNameDict.ContainsKey( _level ) )
			return string.Empty;
		
		return sceneToLevelNameDict[ _level ]; 
	}
	
	public bool	WasDownloadSuccessful()					{ return downloadSuccessful; }
	public bool GetIsLevelDLC()							{ return isCurrentLevelDLC; }
	public float GetTotalDownloadProgress()				{ return totalDownloadProgress; }
	public bool GetDownloadInProgress()					{ return downloadInProgress; }
	public bool GetDownloadCancelled()					{ return downloadCancelled; }
}
