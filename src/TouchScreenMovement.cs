/*
 * Turns the first touch each frame into a movement vector measured from the player. A touch that
 * begins on the resume button while the pause screen is active, or on a masked GUI sprite flagged
 * to block touches, is marked invalid. An invalid touch is ignored until it ends. Otherwise each
 * began, moved or stationary phase sets the input to the touch position minus the player position.
 * The offset is then scaled so its length is at most 1.
 */
using UnityEngine;

public class TouchScreenMovement : MonoBehaviour
{
    public PlayerBehavior playerBehavior;
    public GUITexture resumeButton;
    public GameObject pauseScreen;
    public string lastInputMethod;
    public RaycastHit rayHit;
    public float maxTouchRange = 200f;
    /// <summary>
    /// Raycast mask that selects layer 14 only.
    /// </summary>
    public int rayMask = 1 << 14;

    private Vector2 touchScreenInput;
    private bool beingTouched = false;
    private bool isValidTouch = true;
    private Camera guiCamera;

    void Awake()
    {
        guiCamera = GameObject.FindWithTag("GUICamera").camera;
    }

    void Update()
    {
        // Cleared every frame, so IsBeingTouched is true only in frames where a valid touch
        // updated the input. touchScreenInput itself keeps its last value.
        beingTouched = false;
        //if it is a valid touch
        if (Input.touchCount > 0)
        {
            if (isValidTouch)
            {
                Vector2 tempPlayerPos;
                Vector2 touchLocation = Input.GetTouch(0).position;
                TouchPhase touchPhase = Input.GetTouch(0).phase;
                if (touchPhase == TouchPhase.Began) // when we first touch down
                {
                    // if the buttons hit test, it shouldn't be considered a normal touch
                    if (pauseScreen.active && resumeButton.HitTest(touchLocation))
                    {
                        isValidTouch = false;
                        return;
                    }
                    Ray touchRay = guiCamera.ScreenPointToRay(touchLocation);
                    // Blocking needs all three conditions: a hit on the masked layer, a
                    // GameSpriteGUI on the hit object, and its shouldBlockTouchScreen flag set.
                    if (Physics.Raycast(touchRay, out rayHit, float.PositiveInfinity, rayMask) &&
                        rayHit.transform.gameObject.GetComponent<GameSpriteGUI>() != null &&
                        rayHit.transform.gameObject.GetComponent<GameSpriteGUI>().shouldBlockTouchScreen)
                    {
                        isValidTouch = false;
                        return;
                    }
                    // otherwise, register this touch as rightly so!
                    if (playerBehavior != null)
                    {
                        tempPlayerPos = playerBehavior.GetPlayerPosition();
                        // Offset from the player's reported position to the finger.
                        touchScreenInput = touchLocation - tempPlayerPos;
                        beingTouched = true;
                    }
                }
                // if we're moving our touch around
                else if (touchPhase == TouchPhase.Moved || touchPhase == TouchPhase.Stationary)
                {
                    if (playerBehavior != null)
                    {
                        tempPlayerPos = playerBehavior.GetPlayerPosition();
                        touchScreenInput = touchLocation - tempPlayerPos;
                        beingTouched = true;
                    }
                }
            }
            else
            {
                // An invalid touch is cleared only once the finger lifts or the touch is
                // cancelled, so dragging off a blocking button does not start movement.
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    if (playerBehavior != null)
                    {
                        isValidTouch = true;
                    }
                }
            }
        }
        if (beingTouched)
        {
            // With maxTouchRange 200, an offset of (50, 0) becomes (0.5, 0), and any offset longer
            // than 100 becomes a unit vector.
            if (touchScreenInput.magnitude > maxTouchRange / 2f)
            {
                touchScreenInput.Normalize();
            }
            else
            {
                touchScreenInput = touchScreenInput / (maxTouchRange / 2f);
            }
        }
    }

    /// <summary>
    /// Other code can use this to mark the current touch valid or invalid. Update sets it back to
    /// true when an invalid touch ends.
    /// </summary>
    public void SetValidTouch(bool pState)
    {
        isValidTouch = pState;
    }

    public Vector2 GetScreenInput()
    {
        return touchScreenInput;
    }

    public bool IsBeingTouched()
    {
        return beingTouched;
    }
}
