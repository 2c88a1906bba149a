using UnityEngine;

/// <summary>
/// A GUI texture button. Pressed and released over it with the mouse (touches are the
/// subclasses' concern), it sends its message to its messagee with its argument: the string
/// variable when it has one, else the int. It also holds the receivers only a button can be:
/// LoadLevel, and LoadLevelWithSplash, which fades out through the scene's LevelSelectFadeIn.
/// </summary>
public class GuiButton : MonoBehaviour
{
	public ButtonTextures textures = new ButtonTextures();
	public GameObject messagee;
	public string message = string.Empty;
	public string stringVariable = string.Empty;
	public int intVariable;
	/// <summary>
	/// With the threshold, a touch that slid further than outRadius from where it went down does
	/// not count.
	/// </summary>
	public bool useThreshold;
	public float outRadius = 40.0f;

	protected bool isClickedDown;
	protected Vector2 downPos;
	protected GUILayer mainCameraGuiLayer;

	public virtual void Start()
	{
		foreach (Camera c in Camera.allCameras)
		{
			if (c.GetComponent<GUILayer>() != null)
			{
				mainCameraGuiLayer = c.GetComponent<GUILayer>();
			}
		}
		SetButtonTexture(ButtonState.normal);
	}

	public virtual void OnMouseDown()
	{
		isClickedDown = true;
		downPos = Input.mousePosition;
		SetButtonTexture(ButtonState.armed);
	}

	public virtual void OnMouseUp()
	{
		if (isClickedDown)
		{
			Activate();
		}
		isClickedDown = false;
		SetButtonTexture(ButtonState.normal);
	}

	public virtual void OnMouseExit()
	{
		isClickedDown = false;
		SetButtonTexture(ButtonState.normal);
	}

	public void Activate()
	{
		if (messagee == null || message == string.Empty)
		{
			return;
		}
		if (stringVariable != string.Empty)
		{
			messagee.SendMessage(message, stringVariable);
		}
		else
		{
			messagee.SendMessage(message, intVariable);
		}
	}

	public void SetButtonTexture(ButtonState state)
	{
		if (guiTexture != null && textures != null && textures[state] != null)
		{
			guiTexture.texture = textures[state];
		}
	}

	public bool HitTest(Vector2 point)
	{
		return guiTexture != null && guiTexture.HitTest(point);
	}

	public void ResetState()
	{
		isClickedDown = false;
		SetButtonTexture(ButtonState.normal);
	}

	public void LoadLevel(string levelName)
	{
		Application.LoadLevel(levelName);
	}

	public void LoadLevelWithSplash(string levelName)
	{
		LevelSelectFadeIn fade = FindObjectOfType(typeof(LevelSelectFadeIn)) as LevelSelectFadeIn;
		if (fade != null)
		{
			fade.loadWhat = levelName;
		}
		else
		{
			LoadLevel(levelName);
		}
	}
}
