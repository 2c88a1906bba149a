/*
 * Builds a scrolling credits list from an XML asset. LoadXML runs first to collect the Credits
 * elements, and each Line child then becomes a GUIText copy stacked downward under a parent
 * container. Update moves the container up each frame, and once the last line passes y 1.2 it
 * sends LoadLevel with "TSGTitle" a single time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class CreditsRolling : MonoBehaviour {
	public GUIText text;
	public Transform parentContainer;
	private float lineSpacing = 0.05f;
	public List<GUIText> textList;
	private int creditsLen;
	private float speed = 1f;
	private bool doneRollin;
	public TextAsset creditsXML;
	public Font fontBig;
	public Font fontMed;
	public Font fontSmall;
	
	private XmlNodeList creditsXMLelem;
	
	private Vector3 forward = new Vector3(0,0.1f,0);
	
	void Start () {
		textList = new List<GUIText>();

		GUIText t;
		int lineCount = 0, fontSize = 0;
		
		LoadXML(creditsXML);
		
		foreach (XmlElement elem in creditsXMLelem)
		{
        	XmlNodeList nodelist = elem.GetElementsByTagName("Line");
			if (nodelist.Count == 0)
				continue;
			
        	foreach (XmlElement e in nodelist)
        	{
				string txt = e.GetAttribute("text");
				// Lines start just below the screen at y -0.2, and each further line is 0.05
				// lower, so the fourth line (lineCount 3) sits at -0.35.
				t = Instantiate(text, new Vector3(0.5f, -0.2f - lineCount*lineSpacing, 1), Quaternion.identity) as GUIText;
        		t.transform.parent = parentContainer;
				// The font attribute must parse as an integer; 30 picks the small font, 45 the
				// medium one, and any other value the big one.
				fontSize = int.Parse(e.GetAttribute("font"));
				
				if(fontSize == 30){
					t.font = fontSmall;
				}else if(fontSize == 45){
					t.font = fontMed;
				}else{
					t.font = fontBig;
				}
				
				t.text = txt;
				textList.Add(t);
				lineCount++;
			}	
		}
		
		creditsLen = lineCount;
	}
	
	void Update () {
		if(!doneRollin){
			parentContainer.position += forward*speed*Time.deltaTime;
			
			// The last created line's height tells when the whole list has scrolled past the top.
			if(textList[creditsLen-1].transform.position.y > 1.2f){
				doneRollin = true;
				OnCreditsFinish();
			}
		}
	}
	
	private void OnCreditsFinish(){
		SendMessage("LoadLevel","TSGTitle");
	}
	
	public void LoadXML(TextAsset file)
	{
		if(file == null) {
			Debug.Log("ERROR: No XML files provided to LoadXML() or BRARIMEXSytem.");
			return;
		}
		
        XmlReader r = XmlReader.Create(new StringReader(file.text));
        XmlDocument d = new XmlDocument();
        d.Load(r);
        r.Close();

        creditsXMLelem = d.GetElementsByTagName("Credits");
	}
}
