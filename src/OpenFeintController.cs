/*
 * Keeps one controller alive across scenes and offers static calls to start the service, submit
 * scores and open the dashboard, all skipped in the editor. Start must run before any static call,
 * since it creates the shared openFeint facade.
 */
using UnityEngine;
using System.Xml.XPath;

public class OpenFeintController : MonoBehaviour {
	
	private const string appName = "Boomblastica";
	private const string key = "YOUR_OPENFEINT_PRODUCT_KEY";
	private const string secret = "YOUR_OPENFEINT_PRODUCT_SECRET";
	private const string id = "YOUR_OPENFEINT_APP_ID";
	
	public static OpenFeintFacade openFeint;
	
	private static OpenFeintController instance;

	private void Awake() {
		// Any later copy destroys its own GameObject, so only the first controller survives.
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(this);
		} else {
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		openFeint = new OpenFeintFacade();
		Init();
	}
	
	public static void Init () {
		if(!Application.isEditor) {
			if(!openFeint.isUserLoggedIn() && !openFeint.isInitialized()) {
				Debug.Log("---- INIT OpenFeint ----");
				openFeint.Init(appName, key, secret, id, 1);
			}
		}
	}
	
	public static void ReportScore (int score, string leaderboard) {
		if (!Application.isEditor) {
			// When nobody is logged in, the score is dropped, not queued.
			if(openFeint.isUserLoggedIn()) {
				openFeint.SubmitScore(leaderboard, score);
			}
		}
	}
	
	public static void ViewDashboard () {
		if(!Application.isEditor) {
			openFeint.OpenDashboard();			
		}
	}
}
