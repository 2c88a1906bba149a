/*
 * Shows a message in a strip: InitializeWithText stores it and starts AnimateAchievement. That
 * coroutine runs three steps in order: it clears the text, grows the background once, then types
 * the message letter by letter, and finally waits timeBetweenMessages. The static instance keeps
 * one strip, and any later copy destroys its own GameObject in Awake.
 */
using UnityEngine;
using System.Collections;

public class AchievementStrip : MonoBehaviour
{
	public static AchievementStrip instance;
	
	[SerializeField] private GUITexture background;
	[SerializeField] private GUIText text;
	private string textMsg;
	
	/// <summary>
	/// Set after the first grow, so later messages reuse the strip without replaying the background
	/// animation.
	/// </summary>
	private bool backgroundAnimComplete = false;
	
	public float backgroundAnimateTime = 1.0f;
	public float timeBetweenLetters = 0.15f;
	public float timeBetweenMessages = 2.5f;
	
	void Awake()
	{
		if( instance != null && instance != this )
		{
			Destroy( gameObject );
			return;
		}
		
		instance = this;
	}
	
	public void InitializeWithText( string _text )
	{
		textMsg = _text;
		StartCoroutine( "AnimateAchievement" );
	}
	
	private IEnumerator AnimateAchievement()
	{
		yield return StartCoroutine( "FadeOutText" );
		yield return StartCoroutine( "FadeInBackground" );
		yield return StartCoroutine( "FadeInText" );
		
		yield return new WaitForSeconds( timeBetweenMessages );
	}
	
	private IEnumerator FadeInBackground()
	{
		if( backgroundAnimComplete )
		{
			yield break;
		}
		
		Rect backgroundPixelInset = background.pixelInset;
		float endTime = Time.time + backgroundAnimateTime;
		
		backgroundPixelInset.height = 0;
		background.pixelInset = backgroundPixelInset;
		while( backgroundPixelInset.height > -30 )
		{
			// The fraction is elapsed time over backgroundAnimateTime, so 0.5 s into 1 s gives
			// height -15. Lerp clamps at 1, so the loop ends once the height reaches -30.
			backgroundPixelInset.height = Mathf.Lerp( 0, -30, ( Time.time + backgroundAnimateTime - endTime ) / backgroundAnimateTime );
			background.pixelInset = backgroundPixelInset;
			yield return new WaitForEndOfFrame();
		}
		backgroundAnimComplete = true;
	}
	
	private IEnumerator FadeOutText()
	{
		text.text = string.Empty;
		yield return 0;
	}
	
	private IEnumerator FadeInText()
	{
		int numberLettersShown = 0;
		// Adds one character per step, so a 5-letter message takes 5 waits of timeBetweenLetters;
		// an empty message shows nothing.
		while( numberLettersShown <= textMsg.Length - 1 )
		{
			++numberLettersShown;
			
			text.text = textMsg.Substring( 0, numberLettersShown );
			
			yield return new WaitForSeconds( timeBetweenLetters );
		}
	}
	
}
