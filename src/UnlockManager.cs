/*
 * Builds the level-select screen from an XML level list and handles unlocking levels through
 * in-app purchases. On Awake it picks a writable XML path for the platform, merges in levels from
 * newer releases and saves the file. It then reads every DLCs/Level node into parallel nested
 * lists, spawns one button per level with its locked, free, owned or purchasable state, and passes
 * the owned and free levels to LevelChecker. A purchase goes to the editor/fake path, the Kindle
 * store or Android billing. Unlocking maps a product identifier back to a level, marks it owned in
 * the saved XML, activates its button and registers it with LevelChecker.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public class UnlockManager : MonoBehaviour
{
	public bool debugBuild = false;
	public bool noBundleBuild = false;
	public bool fakePurchaseBuild = false;
	/// <summary>
	/// Static mirrors of the three inspector flags, copied in Awake, so other code can read them
	/// without a reference to this component.
	/// </summary>
	public static bool IsDebugBuild {get;set;}
	public static bool IsTestNoBundleBuild {get;set;}
	public static bool IsFakePurchaseBuild {get;set;}
	public TextAsset levelSelectXML;
	
	/// <summary>
	/// Indexed as [DLC][level][field]; the six fields are written by LoadScene in this order:
	/// levelName, sceneTarget, prefTarget, isFree, isOwned, levelDesc.
	/// </summary>
	List< List< List <string> > > dlcData = new List<List<List<string>>>();
	/// <summary>
	/// Kept in step with dlcData: [DLC][level] holds the unlocked picture, and textureDataLocked
	/// holds its locked variant.
	/// </summary>
	List< List <Texture> > textureData = new List<List<Texture>>();
	List< List <Texture> > textureDataLocked = new List<List<Texture>>();
	/// <summary>
	/// Outer lists are created in LoadXML, one per DLCs node; PopulateSelections fills them with
	/// the spawned buttons.
	/// </summary>
	public List< List<LevelSelectionReference> > selectionButtons = new List<List<LevelSelectionReference>>();
	
	/// <summary>
	/// Set in Awake; the static TurnOffLoading reaches the loading sprites through this instance.
	/// </summary>
	public static UnlockManager unlockManager;
	
	//loading effect sprites
	public GameObject loadingImage;
	public GameObject loadingGlow;
	public float loadingGlowAlpha;
	public bool glowingBool = false;
	public Color glowingAlpha;
	
	//prefabs
	public GameObject levelSelectPrefab;
	public GameObject dlcSelectPrefab;
	public GameObject dlcArrowPrefab;
	public GameObject dlcleftArrowPrefab;
	
	/// <summary>
	/// Cursors LoadXML advances and LoadScene reads to know which dlcData row and column to append
	/// to.
	/// </summary>
	private int dlcs = 0;
	private int levels = 0;
	
	//sprites
	public GameObject fader;
	
	//selection Tabs
	public GameObject selectionHolder;
	
	public int currentDLC = 0;
	
	
	//difficulty shit
	public int difficulty = 0;
	public GameObject difficultyMenu;
	public GUITexture[] difficultyButtons = new GUITexture[4];
	public GUITexture closeDifficultyBtn;
	
	public GameObject purchasePopUp;
	public GameObject alertPopUp;
	
	private string levelSelected;
	private string sceneSelected;
	
	public LevelSelectionBlueprint levelBlueprint_level3;
	public LevelSelectionBlueprint levelBlueprint_level4;
	
	/// <summary>
	/// Keyed by prefTarget (e.g. "TSG_3"); values differ per platform and are filled in
	/// PopulateDictionaries.
	/// </summary>
	public Dictionary<string, string> levelToProductIdentifierDict	= new Dictionary<string, string>();	// mapping between prefTarget and equiv. prod. identifier on app store
	/// <summary>
	/// Keyed by release string in "major.minor" form, which CheckForUpdates parses to compare
	/// against the saved version.
	/// </summary>
	public Dictionary<string, LevelSelectionBlueprint[]> newLevelsByReleaseNumberDict = new Dictionary<string, LevelSelectionBlueprint[]>();
	public string baseProductIdentifier;
	private string currentPlatformXmlPath;
	
	
	/// <summary>
	/// Order matters: blueprints must exist before PopulateDictionaries stores them, the path must
	/// be set before CheckForUpdates writes the file, and LoadXML must fill the lists before
	/// PopulateSelections reads them.
	/// </summary>
	void Awake()
	{
		IsDebugBuild = debugBuild;
		IsTestNoBundleBuild = noBundleBuild;
		IsFakePurchaseBuild = fakePurchaseBuild;
		
		// Returns this component, making it the shared static instance.
		unlockManager = transform.GetComponent<UnlockManager>();		
		PopulateLevelBlueprints();
		PopulateDictionaries();		
		baseProductIdentifier = "com.evdador.Boomblastica."; 
		// In the editor the file lives under the project's Resources/XML folder; on devices it
		// goes under persistentDataPath. Either way the name is the TextAsset's name plus ".xml".
		if( (Application.platform == RuntimePlatform.OSXEditor) || (Application.platform == RuntimePlatform.WindowsEditor ))
		{
			string xmlDirectory = Application.dataPath + "/Resources/XML/";
			string fullPath = xmlDirectory + levelSelectXML.name + ".xml";
			currentPlatformXmlPath = fullPath;
		}
		else
		{
			string xmlDirectory = Application.persistentDataPath + "/";
			string fullPath = xmlDirectory + levelSelectXML.name + ".xml";
			currentPlatformXmlPath = fullPath;
		}
		
		CheckForUpdates(levelSelectXML);
		LoadXML(levelSelectXML);
		PopulateSelections();
		
		UpdateLevelCheckerInfo();
	}
	
	private void PopulateSelections()
	{
		// One selection page per DLCs node read from the XML.
		selectionHolder.GetComponent<LevelSelectionHolder>().maxDLC = dlcData.Count;
		//spawn the stuff having to do with DLCs
		for(int i = 0; i < dlcData.Count; i++)
		{

			for(int j= 0; j < dlcData[i].Count; j++)
			{
				// Places the buttons in a column per DLC: x = 0.5 + i, and y steps down by 0.25
				// per level (j = 0 gives 0.75, j = 3 gives 0), so four levels fill one column.
				GameObject levelSelect = (GameObject)Instantiate(levelSelectPrefab,new Vector3(0.5f+i,0.75f - j*0.25f,101),Quaternion.identity);
				levelSelect.transform.parent = selectionHolder.transform; 
				
				selectionButtons[i].Add(levelSelect.GetComponent<LevelSelectionReference>());
				// levelScene gets the prefTarget field and cutscene gets the sceneTarget field;
				// UnlockLevel later matches buttons by levelScene.
				selectionButtons[i][j].levelScene = dlcData[i][j][2];
				selectionButtons[i][j].cutscene = dlcData[i][j][1];
				selectionButtons[i][j].button.GetComponent<LevelSelect>().Initialize(dlcData[i][j][2],dlcData[i][j][1],selectionButtons[i][j]);
				selectionButtons[i][j].purchaseButton.messagee = purchasePopUp;
				selectionButtons[i][j].purchaseButton.stringVariable = dlcData[i][j][2];
				
				selectionButtons[i][j].lockButton.messagee= alertPopUp;
				selectionButtons[i][j].levelName.guiText.text = dlcData[i][j][0];
				selectionButtons[i][j].unlockedPicTexture = textureData[i][j];
				selectionButtons[i][j].lockedPicTexture = textureDataLocked[i][j];;

				selectionButtons[i][j].levelDesc.guiText.text = dlcData[i][j][5];

				// Chooses the state in priority order: a debug build unlocks everything, the very
				// first level is always open, then free levels, then owned levels, and anything
				// else is offered for purchase.
				if(IsDebugBuild == true)
				{
					selectionButtons[i][j].ActivateLevel();
				}
				else if(j == 0 && i == 0)
				{
					selectionButtons[i][j].ActivateLevel();
				}
				else if(dlcData[i][j][3] == "true")
				{		
					// A free level stays locked until some code stores a nonzero
					// prefTarget+"Unlock" value; GetInt returns 0 for a missing key.
					if( PlayerPrefs.GetInt(dlcData[i][j][2]+"Unlock") !=0)
					{
						selectionButtons[i][j].ActivateLevel();
					}
					else
					{
						selectionButtons[i][j].DeactivateLevel();
					}
				}
				else if(dlcData[i][j][4] == "true")
				{
					selectionButtons[i][j].ActivateLevel();
				}
				else
				{
					selectionButtons[i][j].PurchasableLevel();
				}
				
			}
		}

	}
	
	/// <summary>
	/// Describes the levels added in release 1.01; CheckForUpdates turns these into XML nodes when
	/// needed.
	/// </summary>
	private void PopulateLevelBlueprints()
	{
		levelBlueprint_level3 = new LevelSelectionBlueprint("Oogie Boogie", "level3Pic", "Scene3", "TSG_3", "false");
		levelBlueprint_level4 = new LevelSelectionBlueprint("Winter Wonderland", "level4Pic", "Scene4", "TSG_4", "false");
	}
	
	/// <summary>
	/// Each prefTarget gets the store identifier for the current platform. PurchaseProduct and the
	/// unlock methods depend on these keys and values being unique.
	/// </summary>
	private void PopulateDictionaries()
	{
		// Level name to Apple Product Identifier  OR  Amazon SKU
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor )
		{
			levelToProductIdentifierDict.Add("TSG_3", "Level3_iPad_20120113");
			levelToProductIdentifierDict.Add("TSG_4", "Level4_iPad_20120113");
		}	
		else if ( SystemInfo.deviceModel == "Amazon Kindle Fire" )	// if we're on the Amazon Kindle Fire....
		{
			levelToProductIdentifierDict.Add("TSG_3", "YOUR_AMAZON_SKU_LEVEL3");
			levelToProductIdentifierDict.Add("TSG_4", "YOUR_AMAZON_SKU_LEVEL4");
		}
		else	// must be android
		{
			levelToProductIdentifierDict.Add("TSG_3", "boomblastica_level3_20120124");
			levelToProductIdentifierDict.Add("TSG_4", "boomblastica_level4_20120124");
		}
		
		// Release number to array of level blueprints
		newLevelsByReleaseNumberDict.Add("1.01", new LevelSelectionBlueprint[]{levelBlueprint_level3, levelBlueprint_level4});
	}
	
	/// <summary>
	/// Tries to load the saved XML from currentPlatformXmlPath. If that fails, for example on a
	/// first run with no file yet, it parses the bundled TextAsset instead. It then appends any
	/// missing release levels and saves the result back to that path.
	/// </summary>
	private void CheckForUpdates(TextAsset file)
	{		
		XmlReader reader = null;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
			
		try{
		reader = XmlReader.Create(new StringReader(currentPlatformXmlPath ));
		xmlDoc.Load(currentPlatformXmlPath);
		}
		catch
		{
			reader = XmlReader.Create(new StringReader(file.text));
			xmlDoc.Load(reader);
		}
		reader.Close();
		
		string latestAppRelease = "1.01";		
		XmlNode parentElement = xmlDoc.SelectSingleNode("xml/DLCs");
				
		// The "notFound" default marks a save with no recorded version.
		string savedVersionStr = PlayerPrefs.GetString("currentVersion", "notFound");
		
		if(savedVersionStr == "notFound") // in a new game save
		{
			// then we'll just add any new levels that do proper root nodes, and leave the rest of the new ones alone
			foreach(KeyValuePair<string, LevelSelectionBlueprint[]> kvp in newLevelsByReleaseNumberDict)
			{
				foreach(LevelSelectionBlueprint blueprint in kvp.Value)
				{
					// On a fresh save, a level is added only when no Level node already has its
					// prefTarget, so running this on a file that already holds the level adds no
					// duplicate.
					XmlNode levelNode = xmlDoc.SelectSingleNode("xml/DLCs/Level[@prefTarget='" + blueprint.prefTarget + "']");
					if(levelNode == null)	// means we don't have this level yet
					{						
						XmlElement newLevelNode = xmlDoc.CreateElement("Level");
						newLevelNode.SetAttribute("levelName", blueprint.levelName);
						newLevelNode.SetAttribute("levelDesc", blueprint.levelDesc);
						newLevelNode.SetAttribute("levelPic", blueprint.levelPic);
						newLevelNode.SetAttribute("sceneTarget", blueprint.sceneTarget);
						newLevelNode.SetAttribute("prefTarget", blueprint.prefTarget);
						newLevelNode.SetAttribute("isFree", blueprint.isFree);
						newLevelNode.SetAttribute("isOwned", "false");	// default is "true" if all other attributes not given...
						parentElement.AppendChild(newLevelNode);
					}
				}
			}
		}
		else	// then this player has used the app before, and we need to be careful about which XMLs we should add
		{
			// The stored version must be "major.minor" digits, or int.Parse throws.
			string[] savedVersionStrings = savedVersionStr.Split('.');
			int savedVersionMajor = int.Parse(savedVersionStrings[0]);
			int savedVersionMinor = int.Parse(savedVersionStrings[1]);
			foreach(KeyValuePair<string, LevelSelectionBlueprint[]> kvp in newLevelsByReleaseNumberDict)
			{
				string levelReleaseString = kvp.Key;
				string[] levelVersionStrings = levelReleaseString.Split('.');
				int levelVersionMajor = int.Parse(levelVersionStrings[0]);
				int levelVersionMinor = int.Parse(levelVersionStrings[1]);
				
				// we only want to add the levels from this list where their version number is greater than the version number we have saved
				if(levelVersionMajor > savedVersionMajor || (levelVersionMajor == savedVersionMajor && levelVersionMinor > savedVersionMinor))
				{
					foreach(LevelSelectionBlueprint blueprint in kvp.Value)
					{
						XmlElement newLevelNode = xmlDoc.CreateElement("Level");
						newLevelNode.SetAttribute("levelName", blueprint.levelName);
						newLevelNode.SetAttribute("levelDesc", blueprint.levelDesc);
						newLevelNode.SetAttribute("levelPic", blueprint.levelPic);
						newLevelNode.SetAttribute("sceneTarget", blueprint.sceneTarget);
						newLevelNode.SetAttribute("prefTarget", blueprint.prefTarget);
						newLevelNode.SetAttribute("isFree", blueprint.isFree);
						newLevelNode.SetAttribute("isOwned", "false");	// default is "true" if all other attributes not given...
						parentElement.AppendChild(newLevelNode);
					}
				}
			}
		}
		
		// persist changes and reset new version string
		xmlDoc.Save(currentPlatformXmlPath);
		// Recording the latest release means the next launch adds only levels from later releases.
		PlayerPrefs.SetString("currentVersion", latestAppRelease);
	}
	
	/// <summary>
	/// Reads the saved XML at currentPlatformXmlPath, which CheckForUpdates has just written. The
	/// file argument only gates the null check.
	/// </summary>
	public void LoadXML(TextAsset file)
	{	
		// Stores the build index of the scene after the current one.
		PlayerPrefs.SetInt("FirstLevel",(Application.loadedLevel+1));
		if(file == null)
		{
			Debug.Log("ERROR: No XML files provided to LoadXML() or TSGSytem.");
			return;
		}
		
		// Open file 
		XmlReader reader = null;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		
		reader = XmlReader.Create(new StringReader(currentPlatformXmlPath ));		
		xmlDoc.Load(currentPlatformXmlPath);
		reader.Close();
	
		// load all the elements of this XML which have the DLC tag 
		XmlNodeList dlcList = xmlDoc.GetElementsByTagName("DLCs");
		// GetElementsByTagName walks descendants in document order, so DLC and level order in the
		// XML decides button layout.
		foreach(XmlElement dlcNode in dlcList)
		{
			dlcData.Add( new List<List<string > >() );
			textureData.Add ( new List<Texture>() );
			textureDataLocked.Add( new List<Texture>() );
			selectionButtons.Add( new List<LevelSelectionReference>());
			
			XmlNodeList levelList = GetElements(dlcNode,"Level");
			if(levelList.Count == 0){
				continue;
			}
			
			// Reset per DLC so LoadScene writes each level to column levels of row dlcs.
			levels = 0;
			foreach(XmlElement level in levelList)
			{
				dlcData[dlcs].Add( new List<string>() );
				LoadScene(level);
				levels++;
			}
			dlcs++;
		}
	}
	
	/// <summary>
	/// Rereads the saved XML and sends LevelChecker two flat lists, each holding prefTarget then
	/// sceneTarget for every owned or free level. A level that is both owned and free appears in
	/// both lists.
	/// </summary>
	void UpdateLevelCheckerInfo()
	{
		XmlReader reader = null;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
			
		reader = XmlReader.Create(new StringReader(currentPlatformXmlPath ));
		xmlDoc.Load(currentPlatformXmlPath);
		reader.Close();

		List<string> ownedLevels = new List<string>();
		List<string> freeLevels = new List<string>();

		
		// load all the elements of this XML which have the DLC tag 
		XmlNodeList dlcList = xmlDoc.GetElementsByTagName("DLCs");
		foreach(XmlElement dlcNode in dlcList)
		{
			
			XmlNodeList levelList = GetElements(dlcNode,"Level");
			if(levelList.Count == 0){
				continue;
			}
			foreach(XmlElement level in levelList)
			{
				if(level.GetAttribute("isOwned") == "true")
				{
					ownedLevels.Add(level.GetAttribute("prefTarget"));
					ownedLevels.Add(level.GetAttribute("sceneTarget"));
				}

				if(level.GetAttribute("isFree") == "true")
				{
					freeLevels.Add(level.GetAttribute("prefTarget"));
					freeLevels.Add (level.GetAttribute("sceneTarget"));
				}
			}
			

		}
		
		LevelChecker.SetAvailableLevels(ownedLevels);
		LevelChecker.SetFreeLevels(freeLevels);
	}
	
	/// <summary>
	/// Returns all descendant elements with the name, logging a warning when there are none;
	/// callers skip that parent on a zero count.
	/// </summary>
	public XmlNodeList GetElements(XmlElement parentElement, string elementName)
	{
		XmlNodeList children = parentElement.GetElementsByTagName(elementName);
		if (children.Count == 0)
			Debug.Log("WARNING: skipping a ''"+parentElement.Name+"'' element in ''"+parentElement.BaseURI+"'' because it contains no ''"+elementName+"'' element.");
		
		return children;
	}	
	
	private void LoadScene(XmlElement curLevel)
	{		
		// Make sure we have values for these attributes and load them
		string levelName = curLevel.GetAttribute("levelName");
		string levelDesc = curLevel.GetAttribute("levelDesc");
		string levelPic = curLevel.GetAttribute("levelPic");
		string sceneTarget = curLevel.GetAttribute("sceneTarget");
		string prefTarget = curLevel.GetAttribute("prefTarget");
		string isFree = curLevel.GetAttribute("isFree");
		string isOwned = curLevel.GetAttribute("isOwned");
		
		// Each '^' becomes a line break and every piece gets a trailing newline, so "Fast^Cold"
		// becomes "Fast\nCold\n".
		string[] spaceSplit = levelDesc.Split('^');
		levelDesc = string.Empty;
		for(int i = 0; i <spaceSplit.Length;i++)
		{
			levelDesc = levelDesc + spaceSplit[i] + "\n";
		}
		
		// The append order here defines the field indices PopulateSelections reads (0 to 5).
		dlcData[dlcs][levels].Add(levelName);
		dlcData[dlcs][levels].Add(sceneTarget);
		dlcData[dlcs][levels].Add(prefTarget);
		dlcData[dlcs][levels].Add(isFree);
		dlcData[dlcs][levels].Add(isOwned);
		dlcData[dlcs][levels].Add(levelDesc);
		
		// Pictures load from Resources/LevelSelectionPics; the locked one adds the suffix
		// "Locked", e.g. "level3Pic" then "level3PicLocked". A missing texture loads as null.
		Texture text = (Texture)Resources.Load("LevelSelectionPics/"+levelPic, typeof(Texture));
		textureData[dlcs].Add(text);
		text = (Texture)Resources.Load("LevelSelectionPics/"+levelPic+"Locked", typeof(Texture));

		textureDataLocked[dlcs].Add(text);
	}
	
	
	//some loading effect shit
	public void GlowEffect()
	{
		// Called every 0.03 s by InvokeRepeating, it pulses the glow alpha up and down by 0.02 per
		// call. Direction flips to falling once alpha exceeds 1 and to rising once it drops below
		// 0.3.
		if(loadingGlow.guiTexture.color.a < 0.3f)
		{

			glowingBool = false;
		}
		else if(loadingGlow.guiTexture.color.a > 1f)
		{
			glowingBool = true;
		}
		

		if(glowingBool == true)
		{
			glowingAlpha.a -= 0.02f;
			
			loadingGlow.guiTexture.color = glowingAlpha;
		}
		else
		{

			glowingAlpha.a += 0.02f;
			loadingGlow.guiTexture.color = glowingAlpha;
		}
	}
	

    /// <summary>
    /// The argument must be a prefTarget key in levelToProductIdentifierDict, or the indexer
    /// throws. The loading glow keeps running until TurnOffLoading is called.
    /// </summary>
    public void PurchaseProduct(string _levelToPurchase)
    {
        loadingImage.guiTexture.enabled = true;
		loadingGlow.guiTexture.enabled  = true;
		glowingAlpha = loadingGlow.guiTexture.color;
		InvokeRepeating("GlowEffect",0f,0.03f);
       // Editor and fake-purchase builds skip the store and unlock at once through the same
       // identifier UnlockLevel expects.
       if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || IsFakePurchaseBuild == true)
        {
            UnlockLevel( levelToProductIdentifierDict[_levelToPurchase] );
            purchasePopUp.SendMessage("ClosePopUp");
        }

        else if ( SystemInfo.deviceModel == "Amazon Kindle Fire" )	// if we're on the amazon kindle....
        {
            // On Kindle this only requests item data for the identifier; the Amazon IAP plugin
            // handles any later purchase step.
            string[] identifierArray = { levelToProductIdentifierDict[_levelToPurchase] };
            AmazonIAP.initiateItemDataRequest(identifierArray);	
        }

        else
        {
            IABAndroid.purchaseProduct(levelToProductIdentifierDict[_levelToPurchase]);
        }
    }

    /// <summary>
    /// Reverse-looks up the prefTarget whose mapped identifier equals the argument, taking the
    /// first match. It then sets isOwned on that Level node in the saved XML, saves, activates the
    /// matching button and adds its prefTarget and sceneTarget to LevelChecker. An unmapped
    /// identifier or missing node logs a warning and changes nothing.
    /// </summary>
    public void UnlockLevel(string _productIdentifier)
    {
        purchasePopUp.SendMessage("ClosePopUp");
		alertPopUp.SendMessage("InitializePopUp","unlock");

        string levelName = string.Empty;

        foreach(string level in levelToProductIdentifierDict.Keys)
        {
            if(levelToProductIdentifierDict[level] == _productIdentifier)
            {
                levelName = level;
                break;
            }
        }

        if(levelName == string.Empty)
        {
            Debug.LogWarning("No level name found mapped to identifier '" + _productIdentifier + "' ... user would not receive a product!!");
            return;
        }

        XmlReader reader = null;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        // The document is loaded from currentPlatformXmlPath, so the purchase is recorded in the
        // saved copy and not the bundled asset.
        reader = XmlReader.Create(new StringReader(levelSelectXML.text));
        xmlDoc.Load(currentPlatformXmlPath);
        reader.Close();

        XmlNode selectedLevelNode = xmlDoc.SelectSingleNode("xml/DLCs/Level[@prefTarget='" + levelName + "']");
        if(selectedLevelNode == null)
        {
            Debug.LogWarning("No node found with prefTarget of '" + levelName + "' ... user would not unlock the purchased product!!");
            return;
        }

        // The node must already carry an isOwned attribute, since the Attributes indexer returns
        // null for a missing one; nodes added by CheckForUpdates always have it.
        selectedLevelNode.Attributes["isOwned"].Value = "true";
        xmlDoc.Save(currentPlatformXmlPath);

        // quick and dirty way to update this level's button to the available (non-locked) texture
        for(int i = 0; i < dlcData.Count; ++i)
        {
            for(int j= 0; j < dlcData[i].Count; j++)
            {
                // levelScene holds the prefTarget, so this matches the level name found above; the
                // break only exits the inner loop.
                if(selectionButtons[i][j].levelScene == levelName)
                {
                    selectionButtons[i][j].ActivateLevel();
                    break;
                }
            }
        }

        // quick and dirty way to add levels as available to level checker wihtout having to loop thru all levels again from scratch
        LevelChecker.AddAvailableLevel(selectedLevelNode.Attributes["prefTarget"].Value);
        LevelChecker.AddAvailableLevel(selectedLevelNode.Attributes["sceneTarget"].Value);
    }
	
	/// <summary>
	/// Follows the same unlock steps as UnlockLevel but neither closes the purchase pop-up nor
	/// shows the unlock alert.
	/// </summary>
	public void UnlockLevelFire(string _productIdentifier)
    {
        string levelName = string.Empty;

        foreach(string level in levelToProductIdentifierDict.Keys)
        {
            if(levelToProductIdentifierDict[level] == _productIdentifier)
            {
                levelName = level;
                break;
            }
        }

        if(levelName == string.Empty)
        {
            Debug.LogWarning("No level name found mapped to identifier '" + _productIdentifier + "' ... user would not receive a product!!");
            return;
        }

        XmlReader reader = null;
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        reader = XmlReader.Create(new StringReader(levelSelectXML.text));
        xmlDoc.Load(currentPlatformXmlPath);
        reader.Close();

        XmlNode selectedLevelNode = xmlDoc.SelectSingleNode("xml/DLCs/Level[@prefTarget='" + levelName + "']");
        if(selectedLevelNode == null)
        {
            Debug.LogWarning("No node found with prefTarget of '" + levelName + "' ... user would not unlock the purchased product!!");
            return;
        }

        selectedLevelNode.Attributes["isOwned"].Value = "true";
        xmlDoc.Save(currentPlatformXmlPath);

        // quick and dirty way to update this level's button to the available (non-locked) texture
        for(int i = 0; i < dlcData.Count; ++i)
        {
            for(int j= 0; j < dlcData[i].Count; j++)
            {
                if(selectionButtons[i][j].levelScene == levelName)
                {
                    selectionButtons[i][j].ActivateLevel();
                    break;
                }
            }
        }

        // quick and dirty way to add levels as available to level checker wihtout having to loop thru all levels again from scratch
        LevelChecker.AddAvailableLevel(selectedLevelNode.Attributes["prefTarget"].Value);
        LevelChecker.AddAvailableLevel(selectedLevelNode.Attributes["sceneTarget"].Value);
    }

    /// <summary>
    /// CancelInvoke stops GlowEffect and any other pending Invoke on the shared instance before
    /// hiding both loading sprites.
    /// </summary>
    public static void TurnOffLoading()
	{
		unlockManager.CancelInvoke();
		unlockManager.loadingImage.guiTexture.enabled = false;
		unlockManager.loadingGlow.guiTexture.enabled = false;
	}
	
}
