/*
 * Plays an XML-scripted cutscene. LoadXML reads each Action element into parallel lists, and
 * Update types the text out, pulses the tap prompt and fades between pictures. An entry whose
 * scene number equals the next entry's is shown with it, as top and bottom lines. Taps or clicks
 * outside the top-right corner call NextScene, which first completes the typing and only on a
 * later tap starts the fade-out. When the fade reaches zero, the index advances by one or two
 * entries; past the last entry, LoadGameLevel hands loadWhat to the level loader.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.IO;

public class ScriptSystem : MonoBehaviour
{
	/// <summary>
	/// Picture counter starting at 1. It is compared with each entry's scene number and used as
	/// textures[scene-1], and it rises by one per transition even when iScene rises by two.
	/// </summary>
	private int scene = 1;
	private List<string> text = new List<string>();
	private List<int> scenes = new List<int>();
	private List<string> color = new List<string>();
	private List<string> anims = new List<string>();
	private List<bool> useBorder = new List<bool>();
	private List<bool> whiteFlash = new List<bool>();
	private float speed = 18;
	private float tapAlpha = 1;
	private bool tapDimming = true;
	private bool isDoneTrans = true;
	private bool activated = true;
	public string loadWhat = string.Empty;
	
	private Touch touch;
	private bool beingTouched = false;
	public TextAsset sceneXML;
	private int iScene = 0;
	public bool ableToPass;
	/// <summary>
	/// Fractional counts of characters shown on the top and bottom lines. Each grows by speed per
	/// second, so an 18-character line takes one second at the default speed.
	/// </summary>
	private double iText1 = 0;
	private double iText2 = 0;
	public GUIText topText;
	public GUIText botText;
	
	/// <summary>
	/// True when the next entry shares the current scene number, so the two are typed and skipped
	/// together.
	/// </summary>
	private bool skip2 = false;
	public GameObject tap;
	public GameObject animationScene;
	public Texture[] textures;
	private float alpha = 0;
	public Texture empty;
	public Texture border;
	public GUITexture borderGUI;
	public GUITexture whiteBox;
	static Dictionary<string,int> av;
	public GUIText skipText;
	
	private void Awake()
	{
		topText.text = string.Empty;
		botText.text = string.Empty;
		LoadXML(sceneXML);
		if(textures.Length > 0) {
			animationScene.guiTexture.texture = textures[0];}
		if(useBorder.Count > 0) {
			if(useBorder[0]) {
				borderGUI.guiTexture.texture = border;
			}
			else {
				borderGUI.guiTexture.texture = empty;}
		}
		if(iScene < color.Count) {
			topText.material.color = GetColor( color[iScene] );
		}
		if(iScene+1 < color.Count) {
			botText.material.color = GetColor( color[iScene+1] );}
	}
	
	private void Update()
	{
		if(activated) {
			if (tapDimming)
			{
				// The tap prompt's alpha falls at one unit per second to 0.2, then rises until it
				// passes 0.8, then dims again.
				tapAlpha -= 1 * Time.deltaTime;
				if(tapAlpha<0.2f) {
					tapAlpha=0.2f;
					tapDimming = false;
				}
			}
			else
			{
				tapAlpha += 1 * Time.deltaTime;
				if(tapAlpha>0.8f) {
					tapAlpha=0.5f;
					tapDimming = true;
				}
			} 
			tap.guiText.material.color = new Color(0.97f, 0.66f, 0.77f, tapAlpha);
			
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				foreach (Touch touch in Input.touches) {
					if (!beingTouched && isDoneTrans) {
							// A touch with x above 88% and y above 92% of the screen is ignored
							// and does not advance the script.
							if (touch.position.x/Screen.width < 0.88f || touch.position.y/Screen.height < 0.92f) {
								this.touch = touch;
								NextScene();
							}
					}
					else if (touch.fingerId == this.touch.fingerId) {
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
							beingTouched = false; }
						else { this.touch = touch; }
					}
				}
			}
			else {
				if (Input.GetMouseButton(0) && !beingTouched && isDoneTrans) {
						if (Input.mousePosition.x/Screen.width < 0.88f || Input.mousePosition.y/Screen.height < 0.92f) {
							NextScene();
						}
				}
				else if (!Input.GetMouseButton(0) && beingTouched) { beingTouched = false; }
			}
		
			if(iScene < scenes.Count-1) {
				if(scene == scenes[iScene+1]) {
					skip2 = true; }
				else {
					skip2 = false; }
			}
		
			if (ableToPass) {
				if (isDoneTrans) {
					if(whiteFlash[iScene]) {
						whiteBox.guiTexture.color = new Color(1,1,1,UnityEngine.Random.value); }
					else {
						whiteBox.guiTexture.color = new Color(0,0,0,0); }
					
					// While idle, the picture fades in by 0.05 per frame up to 0.5. A flash entry
					// shows a random-alpha white box until that cap is reached, then clears its
					// flag.
					alpha+= 0.05f;
					if (alpha > 0.5f)
					{
						whiteFlash[iScene] = false;
						alpha = 0.5f;
					}
					animationScene.guiTexture.color = new Color (0.5f, 0.5f, 0.5f, alpha);
				}
				else {
					// After NextScene, the picture fades out by 0.05 per frame. At zero the text
					// resets, the index moves on, and the new entry's colors, animation, texture
					// and border are applied.
					alpha-= 0.05f;
					animationScene.guiTexture.color = new Color (0.5f, 0.5f, 0.5f, alpha);
					
					if (alpha <= 0) {
						isDoneTrans = true;
						tap.active = false;
						iText1 = 0;
						iText2 = 0;
						topText.text = string.Empty;
						botText.text = string.Empty;
						if(skip2) {
							iScene+=2; }
						else {
							iScene++; }
						scene++;
						if(iScene<color.Count) {
							topText.material.color = GetColor( color[iScene] ); }
						if(iScene+1<color.Count) {
							botText.material.color = GetColor( color[iScene+1] ); }
						if(iScene<anims.Count) {
							if(anims[iScene] == string.Empty ) {
								animationScene.animation.Play( "nothing" ); }
							else {
								animationScene.animation.Play( anims[iScene] ); }
						}
						// Pictures are indexed by the scene counter, not by iScene, so textures
						// holds one entry per scene number.
						if(scene <= textures.Length) {
							animationScene.guiTexture.texture = textures[scene-1];
							if(useBorder[iScene]) {
								borderGUI.guiTexture.texture = border;}
							else {
								borderGUI.guiTexture.texture = empty;}
						}
					}
				}
				// Running past the last entry ends the cutscene; LoadGameLevel clears activated,
				// so this happens once.
				if(iScene >= scenes.Count) {
					LoadGameLevel(0);
				}
				else {
					if(scene == scenes[iScene]) {
						iText1 += Time.deltaTime * speed;
						// The bottom line starts typing only after the top line is complete, and
						// the tap prompt appears once everything for this scene is shown.
						if(iText1 > text[iScene].Length) {
							iText1 = text[iScene].Length;
							
							if(iScene < scenes.Count-1) {
								if(scene == scenes[iScene+1]) {
									iText2 += Time.deltaTime * speed;
									if(iText2 > text[iScene+1].Length) {
										iText2 = text[iScene+1].Length;
										tap.active = true;	}	
									botText.text = text[iScene+1].Substring(0, Convert.ToInt16(Math.Floor(iText2)));					
								}
								else {
									tap.active = true; }
							}
							else {
								tap.active = true; }
						}
						// Flooring the fractional count gives the number of characters, so 7.6
						// shows the first 7.
						topText.text = text[iScene].Substring(0, Convert.ToInt16(Math.Floor(iText1)));
					}
				}
			}
		}
	}
	/// <summary>
	/// Accepts an empty string (white), four comma-separated values from 0 to 255 for red, green,
	/// blue and alpha, or a listed name. For example, "255,128,0,255" gives about (1, 0.502, 0, 1).
	/// Unknown names log an error and return white.
	/// </summary>
	private Color GetColor(string _color) {
		Color returnColor = new Color(1,1,1,1);		//uses: 255/255, 255/255, 255/255
		string[] listColors = _color.Split(',');
		
		if(_color == string.Empty) {
			return returnColor; }
		else if(listColors.Length == 4) {
			returnColor = new Color( float.Parse(listColors[0])/255.0f, float.Parse(listColors[1])/255.0f, float.Parse(listColors[2])/255.0f, float.Parse(listColors[3])/255.0f);}
		else {
			switch( _color)
			{
			case("red"):
				returnColor = new Color(1,0,0);	//uses: 255/255, 000/255, 000/255
				break;
			case("blue"):
				returnColor = new Color(0,0,1);	//uses: 000/255, 000/255, 255/255
				break;
			case("green"):
				returnColor = new Color(0,1,0);	//uses: 000/255, 255/255, 000/255
				break;
			case("yellow"):
				returnColor = new Color(255.0f/255.0f,235.0f/255.0f,4.0f/255.0f);	//uses: 255/255, 235/255, 004/255
				break;
			case("cyan"):
				returnColor = new Color(0,1,1);	//uses: 000/255, 255/255, 255/255
				break;
			case("magenta"): 
				returnColor = new Color(1,0,1);	//uses: 255/255, 000/255, 255/255
				break;	
			case("purple"): 
				returnColor = new Color(1,0,1);	//uses: 255/255, 000/255, 255/255
				break;	
			case("player"): 
				returnColor = new Color(251.0f/255.0f,161.0f/255.0f,191.0f/255.0f);	//uses: 251/255, 161/255, 191/255
				break;	
			case("enemy"): 
				returnColor = new Color(64.0f/255.0f,224.0f/255.0f,208.0f/255.0f);	//uses: 64/255, 224/255, 208/255  
				break;	
			default: 
				Debug.LogError("Check your xml... No definate color is found");
				break;
			}
		}
		return returnColor;
	}
	
	/// <summary>
	/// A tap on a partly typed scene fills in the text and leaves allTextShown false. Only a tap
	/// when everything is already shown sets isDoneTrans false to start the fade-out.
	/// </summary>
	private void NextScene() { 
		bool allTextShown = true;
		if(iScene <= scenes.Count-1) {
			if(skip2) {
				if(iScene+1<text.Count) {
					if(iText1<text[iScene].Length || iText2<text[iScene+1].Length) {
						allTextShown = false;
					}
					iText1 = text[iScene].Length;
					iText2 = text[iScene+1].Length;
				}
				else {
					if(iText1<text[iScene].Length) {
						allTextShown = false;
					}
					iText1 = text[iScene].Length;
				}
			}
			else {
				if(iText1<text[iScene].Length) {
					allTextShown = false;
				}
				iText1 = text[iScene].Length;
			}
		}
		if(allTextShown) {
			isDoneTrans = false; }
		
		beingTouched = true; }
	
	/// <summary>
	/// Appends entries from every Action inside every Actions element, in document order, then
	/// plays the first animation and sets ableToPass so Update starts running the script.
	/// </summary>
	public void LoadXML( TextAsset file )
	{
		if( file == null )
		{
			Debug.Log("ERROR: No XML files provided to LoadXML() or TSGSytem." );
			return;
		}
		
		XmlReader reader = XmlReader.Create( new StringReader( file.text ) );
		
		XmlDocument doc = new XmlDocument();
		doc.Load( reader );
		reader.Close();
		
		XmlNodeList listElement_Actions = doc.GetElementsByTagName( "Actions" );
		
		foreach( XmlElement element in listElement_Actions ) {
			XmlNodeList listElement_Action = GetElements( element, "Action" );
			if( listElement_Action.Count == 0 )
			{
				continue;
			}
			
			foreach( XmlElement curAction in listElement_Action )
			{
				LoadScene( curAction );
			}
		}
		if(anims.Count > 0) {
			animationScene.animation.Play(anims[0]); }
		ableToPass = true;
	}
	
	public XmlNodeList GetElements( XmlElement parentElement, string elementName ) {
		XmlNodeList returnElements = parentElement.GetElementsByTagName( elementName );
		if( returnElements.Count == 0 )
		{
			Debug.Log(  "WARNING: skipping a " + "''" + parentElement.Name + "''" + " element in " + "''" + 
				parentElement.BaseURI + "''" + " because it contains no " + "''" + elementName + "''" +" element." );
		}
		return returnElements;
	}
	
	/// <summary>
	/// The scene, border and flash attributes must parse, or this throws. The text splits on '^'
	/// into lines that each end in a newline, so a^b becomes a, newline, b, newline.
	/// </summary>
	private void LoadScene( XmlElement curAction ) {
		int scene = int.Parse(curAction.GetAttribute( "scene") );
		string textTemp = curAction.GetAttribute( "text");
		string[] textSplit = textTemp.Split('^');
		string color = curAction.GetAttribute( "color");
		string animTemp = curAction.GetAttribute( "animation");
		bool borderTemp = bool.Parse(curAction.GetAttribute( "border") );
		bool whiteTemp = bool.Parse(curAction.GetAttribute( "flash") );
		
		string textFinal = string.Empty;
		for(int i = 0; i < textSplit.Length; i++) {
			textFinal += textSplit[i] + "\n";
		}
		if(scene != 0 || textFinal != string.Empty) {
			scenes.Add( scene );
			text.Add( textFinal );
			if(color == string.Empty) {
				this.color.Add( string.Empty); }
			else {
				this.color.Add( color );}
			anims.Add( animTemp );
			useBorder.Add( borderTemp );
			whiteFlash.Add(whiteTemp);
		}
		else {
			Debug.Log ("OH NOES!!! Look at yo XML!");
			
		}
	}
	
	/// <summary>
	/// Blacks out the screen and stops input first. The destination is loadWhat, routed through
	/// ToLevelLoader when a GameObject named Loader exists and loaded directly otherwise.
	/// </summary>
	public void LoadGameLevel(int i) {
		skipText.enabled = false;
		whiteBox.gameObject.active = true;
		tap.active = false;
		whiteBox.guiTexture.color = new Color(0,0,0,1);
		topText.text = string.Empty;
		botText.text = string.Empty;
		activated = false;
		if(GameObject.Find("Loader")) {
			ToLevelLoader.SetDestinationLevel(loadWhat);
			ToLevelLoader.ShowLoading();
		}
		else {
			Application.LoadLevel(loadWhat);
		}
	}
}
