/*
 * Builds and shows the per-level info panel. Awake pairs texture keys with textures and parses the
 * XML text asset into one LevelInfo per level, each with weapon, pickup, enemy and boss item
 * lists. ShowInfo takes a zero-based level index, activates the panel, rewires the play and back
 * buttons, and calls setInfo to create one window and one indicator dot per item. It then tweens
 * the panel in and calls ActivateWindows when the tween ends. HideInfo tweens the panel out, and
 * the tween's completion calls destroyWindows(true), which clears every window and dot and hands
 * input back to the level scroller.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class InfoSetup : MonoBehaviour
{
		//Variables
		public TextAsset levelInfoXML;
		/// <summary>
		/// Filled once in Awake from textureKey/textureRef pairs. A duplicate key makes Add throw;
		/// the catch in Awake logs it, and the load stops before levelInfos is created.
		/// </summary>
		private Dictionary<string, Texture> textureMap = new Dictionary<string, Texture>();
		/// <summary>
		/// One entry per child of the XML root, in document order; the index into this list is the
		/// zero-based level number that setInfo receives.
		/// </summary>
		private List<LevelInfo> levelInfos;
		public static int levelSelected = -1;
		public GuiButton backBtn;
		public GuiButton playBtn;
		public WindowReference itemWindowPrefab;
		public InfoDot infoDotPrefab;
		public GameObject weaponWindow;
		public SlidingWindow weaponSlider;
		public GameObject pickupWindow;
		public SlidingWindow pickupSlider;
		public GameObject enemyWindow;
		public SlidingWindow enemySlider;
		public GameObject bossWindow;
		public SlidingWindow bossSlider;
		public GUIText levelTitle;
		/// <summary>
		/// textureKey and textureRef are parallel lists, where entry i of each forms one dictionary
		/// pair; unequal lengths make Awake log an error and return before any XML is read.
		/// </summary>
		public List<string> textureKey;
		public List<Texture> textureRef;
		/// <summary>
		/// These four static lists hold the dots that setInfo created for the level on show, in
		/// item order, so index i matches item i of that category.
		/// </summary>
		public static List<InfoDot> weaponTextures = new List<InfoDot>();
		public static List<InfoDot> pickupTextures = new List<InfoDot>();
		public static List<InfoDot> enemyTextures = new List<InfoDot>();
		public static List<InfoDot> bossTextures = new List<InfoDot>();
		public int unlockedDifficulty;
		public GUITexture maskTexture;
		/// <summary>
		/// The scroller is switched off while the panel is open and switched back on by
		/// destroyWindows(true) once the panel has slid away.
		/// </summary>
		public LevelSelectionScroller scroller;
		/// <summary>
		/// This object moves opposite the panel: to x -0.5 when the info is shown and back to 0.5
		/// when it is hidden.
		/// </summary>
		public GameObject trackSelection;

		//Initializes the Level Info by parsing a pre-loaded XML list.
		private void Awake ()
		{
				// The whole load sits in one try, so any exception, such as a missing attribute or
				// malformed XML, produces a single generic error and keeps whatever levels were
				// already added.
				try {
						// Static lists outlive this object, so they are emptied here to drop dots
						// left from an earlier instance.
						weaponTextures.Clear ();
						pickupTextures.Clear ();
						enemyTextures.Clear ();
						bossTextures.Clear ();
			
						//Fill texture reference dictionary of textures. I know; ugly, but it works.
						if (textureKey.Count == textureRef.Count) {
								for (int i = 0; i < textureKey.Count; i++) {
										textureMap.Add (textureKey [i], textureRef [i]);
								}
						} else {
								Debug.LogError ("Texture key and ref does not match!");
								return;
						}
			
						//Make new list of level infos.
						levelInfos = new List<LevelInfo> ();
						// The XML is parsed from the text asset's string in memory through a
						// StringReader.
						XmlReader reader = XmlReader.Create (new StringReader (levelInfoXML.text));
						XmlDocument doc = new XmlDocument ();
						doc.Load (reader);
			
						//iterate through each node, except comments.
						foreach (XmlNode node in doc.FirstChild) {
								levelInfos.Add (new LevelInfo ());
								int index = levelInfos.Count - 1;
								// If the name attribute is missing, the indexer yields null and
								// .Value throws, which ends the load in the catch.
								levelInfos [index].levelName = node.Attributes ["name"].Value;
				
								XmlNode weaponNodes = node.FirstChild;
								string temp;
								// The text is split on '^' and every piece is appended with one
								// space after it; for example "Fast^Light" becomes "Fast Light "
								// with a trailing space.
								foreach (XmlNode weapon in weaponNodes) {
										temp = string.Empty;
										string[] attempts = weapon.InnerText.Split ('^');
										for (int i = 0; i < attempts.Length; i++) {
												temp += attempts [i] + " ";
										}
										
										// The pic attribute is passed as the third argument.
										// setInfo later looks up each item's texture field in
										// textureMap.
										levelInfos [index].weaponList.Add (LevelInfo.getNewItem (weapon.Attributes ["name"].Value, temp, weapon.Attributes ["pic"].Value));
								}
								
								// Groups are found by sibling position, not by element name, so
								// reordering them in the XML changes which list they fill. A level
								// with fewer than four children leaves a null node here, and the
								// foreach throws.
								XmlNode pickupNodes = weaponNodes.NextSibling;
								foreach (XmlNode pickup in pickupNodes) {
										temp = string.Empty;
										string[] attempts = pickup.InnerText.Split ('^');
										for (int i = 0; i < attempts.Length; i++) {
												temp += attempts [i] + " ";
										}
										
										levelInfos [index].pickupList.Add (LevelInfo.getNewItem (pickup.Attributes ["name"].Value, temp, pickup.Attributes ["pic"].Value));
								}
								
								XmlNode enemyNodes = pickupNodes.NextSibling;
								foreach (XmlNode enemy in enemyNodes) {
										temp = string.Empty;
										string[] attempts = enemy.InnerText.Split ('^');
										for (int i = 0; i < attempts.Length; i++) {
												temp += attempts [i] + " ";
										}
										
										levelInfos [index].enemyList.Add (LevelInfo.getNewItem (enemy.Attributes ["name"].Value, temp, enemy.Attributes ["pic"].Value));
								}
								
								XmlNode bossNodes = enemyNodes.NextSibling;
								foreach (XmlNode boss in bossNodes) {
										temp = string.Empty;
										string[] attempts = boss.InnerText.Split ('^');
										for (int i = 0; i < attempts.Length; i++) {
												temp += attempts [i] + " ";
										}
										
										levelInfos [index].bossList.Add (LevelInfo.getNewItem (boss.Attributes ["name"].Value, temp, boss.Attributes ["pic"].Value));
												
								}
						}
				} catch {
						Debug.LogError ("Error: Loading the Info XML FAILED.");	
				}
		}
		//Checks if the key exists in the dictionary first; if not, let's not crash and just return false.
		private bool checkKeyIsValid (string pKey)
		{
				// This scans the keys by string equality, which matches the answer of ContainsKey,
				// and also logs the key that was not found.
				foreach (string s in textureMap.Keys) {
						if (s == pKey) {
								return true;
						}
				}
				Debug.LogError ("Key " + pKey + " was not found in the dictionary.");
				return false;
		}

		//Creates the windows. Wow.
		private void setInfo (int level)
		{
				// The reset runs before the index check, so even an out-of-range level leaves the
				// slider lists and dot lists empty and the containers realigned.
				weaponSlider.snappers.Clear ();
				pickupSlider.snappers.Clear ();
				enemySlider.snappers.Clear ();
				bossSlider.snappers.Clear ();
				weaponTextures.Clear ();
				pickupTextures.Clear ();
				enemyTextures.Clear ();
				bossTextures.Clear ();
				// Each container's local x is set back to 0 while y and z are kept, so the new
				// level starts scrolled to its first item.
				weaponWindow.transform.localPosition = new Vector3 (0, weaponWindow.transform.localPosition.y, weaponWindow.transform.localPosition.z);
				pickupWindow.transform.localPosition = new Vector3 (0, pickupWindow.transform.localPosition.y, pickupWindow.transform.localPosition.z);
				enemyWindow.transform.localPosition = new Vector3 (0, enemyWindow.transform.localPosition.y, enemyWindow.transform.localPosition.z);
				bossWindow.transform.localPosition = new Vector3 (0, bossWindow.transform.localPosition.y, bossWindow.transform.localPosition.z);
				// An out-of-range index returns here, before the title is changed or the old
				// windows are destroyed.
				if (level >= levelInfos.Count || level < 0)
						return;
				
				//Set Titles
				levelTitle.text = levelInfos [level].levelName;
				
				//Destroy old Windows before we begin.
				destroyWindows (false);
				
				//Add Weapon Windows & Dots
				for (int i = 0; i < levelInfos[level].weaponList.Count; i++) {
						// Each item gets a copy of the window prefab, parented to its category
						// container and placed at world x = i + 1.5; item 0 sits at 1.5 and item 1
						// at 2.5.
						WindowReference binfo = Instantiate (itemWindowPrefab, weaponWindow.transform.position, Quaternion.identity) as WindowReference;
						binfo.transform.parent = weaponWindow.transform;
						binfo.transform.position = new Vector3 (i + 1.5f, binfo.transform.position.y, binfo.transform.position.z);

						binfo.nameText.text = levelInfos [level].weaponList [i].name;
						binfo.descText.text = levelInfos [level].weaponList [i].desc;
						binfo.WrapText ();

						// A key not in the map falls back to the "empty" entry, so textureKey must
						// contain "empty" or this indexer throws.
						binfo.texture.texture = checkKeyIsValid(levelInfos[level].weaponList[i].texture) ?
							 textureMap [levelInfos [level].weaponList [i].texture] :
								textureMap ["empty"];
						
						// Windows are added to snappers in item order, so snappers[i] and
						// weaponTextures[i] refer to the same item.
						weaponSlider.snappers.Add (binfo.gameObject);
						weaponSlider.thisSet = SlidingWindow.windowSet.weapon;
						
						//Instantiate InfoDot.
						InfoDot binfoDot = Instantiate (infoDotPrefab,
						               new Vector3 (weaponSlider.transform.position.x + i * 0.02f - levelInfos [level].weaponList.Count * 0.01f, weaponSlider.transform.position.y - 0.051f, weaponSlider.transform.position.z * 2 + 1),
						               Quaternion.identity) as InfoDot;
						// Dots are spaced 0.02 apart and shifted left by count × 0.01. With 3
						// items the x offsets are -0.03, -0.01 and 0.01. y is 0.051 below the
						// slider, and z is twice the slider's z plus 1.
						binfoDot.transform.parent = weaponSlider.transform;
						// After its dot is stored, every window except item 0 is deactivated with
						// its children, so a newly shown level opens on its first item.
						weaponTextures.Add (binfoDot);
				
						//For some reason we need to turn off all besides 1st index for this method to work. Go figure.
						if (i != 0)
								binfo.gameObject.SetActiveRecursively (false);
						
				}
				
				//Add Pickup Windows & Dots
				for (int i = 0; i < levelInfos[level].pickupList.Count; i++) {
						// Pickups repeat the weapon steps, using the pickup container, slider and
						// dot list.
						WindowReference binfo = Instantiate (itemWindowPrefab, pickupWindow.transform.position, Quaternion.identity) as WindowReference;
						binfo.transform.parent = pickupWindow.transform;
						binfo.transform.position = new Vector3 (i + 1.5f, binfo.transform.position.y, binfo.transform.position.z);

						binfo.nameText.text = levelInfos [level].pickupList [i].name;
						binfo.descText.text = levelInfos [level].pickupList [i].desc;
						binfo.WrapText ();

						binfo.texture.texture = checkKeyIsValid(levelInfos[level].pickupList[i].texture) ?
						textureMap [levelInfos [level].pickupList [i].texture] : textureMap ["empty"];
						
						pickupSlider.snappers.Add (binfo.gameObject);
						pickupSlider.thisSet = SlidingWindow.windowSet.pickup;
						
						//Instantiate InfoDot.
						InfoDot binfoDot = Instantiate (infoDotPrefab, new Vector3 (pickupSlider.transform.position.x + i * 0.02f - levelInfos [level].pickupList.Count * 0.01f, pickupSlider.transform.position.y - 0.051f, pickupSlider.transform.position.z * 2 + 1), Quaternion.identity) as InfoDot;
						binfoDot.transform.parent = pickupSlider.transform;
						pickupTextures.Add (binfoDot);
				
						
						//For some reason we need to turn off all besides 1st index for this method to work. Go figure.
						if (i != 0)
								binfo.gameObject.SetActiveRecursively (false);
						
				}
				
				//Add Enemy Windows & Dots
				for (int i = 0; i < levelInfos[level].enemyList.Count; i++) {
						// Enemies repeat the same steps with the enemy container, slider and dot
						// list.
						WindowReference binfo = Instantiate (itemWindowPrefab, enemyWindow.transform.position, Quaternion.identity) as WindowReference;
						binfo.transform.parent = enemyWindow.transform;
						binfo.transform.position = new Vector3 (i + 1.5f, binfo.transform.position.y, binfo.transform.position.z);

						binfo.nameText.text = levelInfos [level].enemyList [i].name;
						binfo.descText.text = levelInfos [level].enemyList [i].desc;
						binfo.WrapText ();

						binfo.texture.texture = checkKeyIsValid(levelInfos[level].enemyList[i].texture) ?
						textureMap [levelInfos [level].enemyList [i].texture] : textureMap ["empty"];
						
						enemySlider.snappers.Add (binfo.gameObject);
						enemySlider.thisSet = SlidingWindow.windowSet.enemy;
				
						//Instantiate InfoDot.
						InfoDot binfoDot = Instantiate (infoDotPrefab, new Vector3 (enemySlider.transform.position.x + i * 0.02f - levelInfos [level].enemyList.Count * 0.01f, enemySlider.transform.position.y - 0.051f, enemySlider.transform.position.z * 2 + 1), Quaternion.identity) as InfoDot;
						binfoDot.transform.parent = enemySlider.transform;
						enemyTextures.Add (binfoDot);
				
						//For some reason we need to turn off all besides 1st index for this method to work. Go figure.
						if (i != 0)
								binfo.gameObject.SetActiveRecursively (false);
						
				}
				
				//Add Boss Windows & Dots
				for (int i = 0; i < levelInfos[level].bossList.Count; i++) {
						// Bosses repeat the same steps with the boss container, slider and dot
						// list.
						WindowReference binfo = Instantiate (itemWindowPrefab, bossWindow.transform.position, Quaternion.identity) as WindowReference;
						binfo.transform.parent = bossWindow.transform;
						binfo.transform.position = new Vector3 (i + 1.5f, binfo.transform.position.y, binfo.transform.position.z);
						binfo.nameText.text = levelInfos [level].bossList [i].name;
						binfo.descText.text = levelInfos [level].bossList [i].desc;
						binfo.WrapText ();
						binfo.texture.texture = checkKeyIsValid(levelInfos[level].bossList[i].texture) ?
						textureMap [levelInfos [level].bossList [i].texture] : textureMap ["empty"];
						
						bossSlider.snappers.Add (binfo.gameObject);
						bossSlider.thisSet = SlidingWindow.windowSet.boss;
						
						//Instantiate InfoDot.
						InfoDot binfoDot = Instantiate (infoDotPrefab, new Vector3 (bossSlider.transform.position.x + i * 0.02f - levelInfos [level].bossList.Count * 0.01f, bossSlider.transform.position.y - 0.051f, bossSlider.transform.position.z * 2 + 1), Quaternion.identity) as InfoDot;
						binfoDot.transform.parent = bossSlider.transform;
						bossTextures.Add (binfoDot);
				
						//For some reason we need to turn off all besides 1st index for this method to work. Go figure.
						if (i != 0)
								binfo.gameObject.SetActiveRecursively (false);
						
				}
			
			//Turn on the isFocused for the very first ones.
				if (weaponTextures.Count > 0)
						weaponTextures [0].toggle (true);
				// Each guard skips a category that has no items, so an empty category has no dot
				// highlighted and no error occurs.
				if (pickupTextures.Count > 0)
						pickupTextures [0].toggle (true);
				if (enemyTextures.Count > 0)
						enemyTextures [0].toggle (true);
				if (bossTextures.Count > 0)
						bossTextures [0].toggle (true);
		}
		//Destroys all windows calls hide at the end.
		private void destroyWindows (bool hide)
		{
				// This destroys every child of the four containers and the four sliders, which
				// covers both the windows and the dots that setInfo parented there.
				foreach (Transform child in weaponWindow.transform)
						Destroy (child.gameObject);
				
				foreach (Transform child in pickupWindow.transform)
						Destroy (child.gameObject);
				
				foreach (Transform child in enemyWindow.transform)
						Destroy (child.gameObject);
				
				foreach (Transform child in bossWindow.transform)
						Destroy (child.gameObject);
				
				foreach (Transform child in weaponSlider.transform)
						Destroy (child.gameObject);
				
				foreach (Transform child in pickupSlider.transform)
						Destroy (child.gameObject);
				
				foreach (Transform child in enemySlider.transform)
						Destroy (child.gameObject);
				
				foreach (Transform child in bossSlider.transform)
						Destroy (child.gameObject);
				
				// With hide true, which is the value HideInfo's tween passes, the whole hierarchy
				// is deactivated and then only the root is reactivated. The panel's own scripts
				// keep running while its children stay hidden.
				if (hide) {
						scroller.isActive = true;
						base.gameObject.SetActiveRecursively (false);
						base.gameObject.active = true;
				}
		}

		//Show the info in the infoBox.
		public void ShowInfo (int level)
		{
				//Show Difficulty
				DifficultyScroller.isActive = true;
				// The level scroller, the mask and window sliding are turned off while the panel
				// moves in.
				scroller.isActive = false;
				maskTexture.enabled = false;
				SlidingWindow.isActive = false;
				playBtn.gameObject.active = true;
				// Level index 0 gives "Scene1", so the play button's string is the one-based level
				// number.
				playBtn.stringVariable = "Scene" + (level + 1);
				// While the panel is open, the back button calls this object's HideInfo. HideInfo
				// points the button back at LoadLevelWithSplash on itself.
				backBtn.message = "HideInfo";
				backBtn.messagee = gameObject;
				// The hierarchy is activated before setInfo runs, so setInfo's deactivation of
				// windows after the first is not undone by this call.
				gameObject.SetActiveRecursively (true);
				setInfo (level);

				// The panel moves to x 0.5 over one second. ActivateWindows runs only when the
				// move finishes, so the mask and sliding return after the panel arrives.
				iTween.MoveTo (gameObject, iTween.Hash ("time", 1.0f, "x", .5f, "oncomplete", "ActivateWindows"));
				iTween.MoveTo (trackSelection, iTween.Hash ("time", .5f, "x", -.5f));
		}

		//Hides the infoBox by snapping it off the screen. o_0
		public void HideInfo ()
		{
				// The mask and sliding are turned off before the panel starts moving out.
				maskTexture.enabled = false;
				DifficultyScroller.isActive = false;
				playBtn.gameObject.active = false;
				SlidingWindow.isActive = false;
				backBtn.message = "LoadLevelWithSplash";
				backBtn.messagee = backBtn.gameObject;

				// The panel moves to x 1.5 over half a second, and oncompleteparams true is passed
				// as destroyWindows' hide argument.
				iTween.MoveTo (gameObject, iTween.Hash ("time", .5f, "x", 1.5f, "oncomplete", "destroyWindows", "oncompleteparams", true));
				iTween.MoveTo (trackSelection, iTween.Hash ("time", .5f, "x", .5f));
		}
		private void ActivateWindows ()
		{
				// This is called by name from the tween in ShowInfo and restores the mask and
				// sliding that ShowInfo turned off.
				maskTexture.enabled = true;
				SlidingWindow.isActive = true;
		}
}
