using UnityEngine;

public class LevelSelectFadeIn : MonoBehaviour
{
	public UnlockManager unlockManager; 
	public string loadWhat = string.Empty;
	private float alpha; 
 
	private void Update()
	{
		
		if( loadWhat != string.Empty )
		{
			alpha += 0.02f;
			guiTexture.color = new Color(0,0,0,alpha);
 
			if( alpha >= 1 )
			{
				// Assuming that if "load what" is one of the title screens we don't need to kill the title audio.
					if( loadWhat != "TSGLevels" &&
						loadWhat != "TSGTitle" ){
					if( TitleAudioSingleton.Instance != null )
					{
						TitleAudioSingleton.Instance.DestroyInstance();
					}
				}
				if(GameObject.Find("Loader"))
				{
					ToLevelLoader.ShowLoading();
					ToLevelLoader.SetDestinationLevel(loadWhat);
				}
				else
				{
					Application.LoadLevel( loadWhat );
				}
						
				loadWhat = string.Empty;
			}
		}
	}
}
