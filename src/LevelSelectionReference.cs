/*
 * Drives one level entry's look across four states. Each state method sets which buttons, lock,
 * score and progress bar are active, chooses the back, lock and picture textures, and either
 * restores or dims the text colour. Every frame, Update checks whether the entry's position lies
 * outside 0 to 1 on x or y. When the entry first leaves that range every part is deactivated. When
 * it comes back, Awake and the stored state's method run again to rebuild it, so myState is what
 * lets that rebuild restore the right look.
 */
using UnityEngine;

public class LevelSelectionReference : MonoBehaviour {
    public enum ActiveState { ACTIVATED, DEACTIVATED, PURCHASABLE, DOWNLOADABLE };
    
    private bool hidden;
    /// <summary>
    /// If no state method has been called, this holds ACTIVATED, the enum's first value, so an
    /// entry returning on screen is rebuilt as activated.
    /// </summary>
    private ActiveState myState;
    /// <summary>
    /// This colour is shared by every entry and applied to both the name and description text when
    /// an entry is not active.
    /// </summary>
    private static Color disabledColor = new Color(.45f, .415f, .415f, 1);
    
    public GuiButton button;
    public GuiButton purchaseButton;
    public GuiButton lockButton;
    public GameObject levelLock;
    public GameObject levelName;
    public GameObject levelDesc;
    public GameObject score;
    public GameObject back;
    public GameObject pic;
    public GameObject progressBar;
    public GameObject purchaseText;
    public Texture activeBackTexture;
    public Texture activeLockTexture;
    public Texture lockedBackTexture;
    public Texture purchasableLockTexture;
    public string levelScene;
    public string cutscene;
    public Texture unlockedPicTexture;
    public Texture lockedPicTexture;
    public Texture empty;
    
    /// <summary>
    /// Besides running at startup, Update calls this again when the entry returns on screen, just
    /// before the stored state is reapplied.
    /// </summary>
    void Awake() {
        levelName.active = true;
        pic.active = true;
        back.active = true;
        progressBar.SetActiveRecursively(false);
    }
    
    public void ActivateLevel() {
        myState = ActiveState.ACTIVATED;
        back.guiTexture.texture = activeBackTexture;
        button.gameObject.active = true;
        purchaseButton.gameObject.active = false;
        purchaseText.active = false;
        lockButton.gameObject.active = false;
        levelLock.active = false;
        progressBar.SetActiveRecursively(false);
        //Get text data
        score.active = true;
        // The score is read from the key levelScene + "Score1"; an unset key shows "0".
        score.guiText.text = PlayerPrefs.GetInt(levelScene + "Score1").ToString();
        
        levelDesc.active = true;
        // When no unlocked picture is assigned, the shared empty texture is shown instead.
        pic.guiTexture.texture = (unlockedPicTexture != null) ? unlockedPicTexture : empty;
        ToggleTextColor(true);
    }
    
    public void DeactivateLevel() {
        myState = ActiveState.DEACTIVATED;
        back.guiTexture.texture = lockedBackTexture;
        button.gameObject.active = false;
        purchaseButton.gameObject.active = false;
        purchaseText.active = false;
        lockButton.gameObject.active = true;
        levelLock.active = true;
        // Locked entries use activeLockTexture, while purchasable entries use
        // purchasableLockTexture on the same lock object.
        levelLock.guiTexture.texture = activeLockTexture;
        progressBar.SetActiveRecursively(false);
        score.active = true;
        score.guiText.text = "Locked";
        levelDesc.active = true;
        pic.guiTexture.texture = (lockedPicTexture != null) ? lockedPicTexture : empty;
        ToggleTextColor(false);
    }
    
    public void PurchasableLevel() {
        myState = ActiveState.PURCHASABLE;
        back.guiTexture.texture = lockedBackTexture;
        button.gameObject.active = false;
        purchaseButton.gameObject.active = true;
        purchaseText.active = true;
        lockButton.gameObject.active = false;
        levelLock.active = true;
        levelLock.guiTexture.texture = purchasableLockTexture;
        progressBar.SetActiveRecursively(false);
        // Purchasable entries hide the score and show the purchase text and purchase button
        // instead.
        score.active = false;
        levelDesc.active = true;
        pic.guiTexture.texture = (lockedPicTexture != null) ? lockedPicTexture : empty;
        ToggleTextColor(false);
    }
    
    public void DownloadableLevel() {
        myState = ActiveState.DOWNLOADABLE;
        // Downloadable entries look like activated ones, with the active back, play button and
        // full text colour, but show the progress bar in place of the score.
        back.guiTexture.texture = activeBackTexture;
        button.gameObject.active = true;
        purchaseButton.gameObject.active = false;
        purchaseText.active = false;
        lockButton.gameObject.active = false;
        levelLock.active = false;
        progressBar.SetActiveRecursively(true);
        score.active = false;
        levelDesc.active = true;
        pic.guiTexture.texture = (unlockedPicTexture != null) ? unlockedPicTexture : empty;
        ToggleTextColor(true);
    }
    
    private void ToggleTextColor(bool _isActive) {
        GUIText nameGuiText = levelName.GetComponent<GUIText>();
        GUIText descGuiText = levelDesc.GetComponent<GUIText>();
        if(_isActive) {
            // Active colours come from each text's ResizeWebText fontColor, so both the name and
            // description objects need that component.
            Color nameColor = nameGuiText.GetComponent<ResizeWebText>().fontColor;
            Color descColor = descGuiText.GetComponent<ResizeWebText>().fontColor;
            nameGuiText.material.color = nameColor;
            descGuiText.material.color = descColor;
        }
        else {
            nameGuiText.material.color = disabledColor;
            descGuiText.material.color = disabledColor;
        }
        
    }
    
    void Update() {
        // Positions are checked against 0 and 1 inclusive; x 1.2 or y -0.1 counts as off screen,
        // while exactly 1 still counts as on screen.
        if(this.transform.position.x > 1 || this.transform.position.x < 0 ||
                            this.transform.position.y > 1 || this.transform.position.y < 0) {
            // The hidden flag makes the deactivation run once per exit instead of every frame.
            if(!hidden) {
                hidden = true;
                button.gameObject.active = false;
                purchaseButton.gameObject.active = false;
                lockButton.gameObject.active = false;
                purchaseText.active = false;
                levelLock.active = false;
                back.active = false;
                levelName.active = false;
                levelDesc.active = false;
                score.active = false;
                pic.active = false;
                progressBar.SetActiveRecursively(false);
            }
        } else if(hidden) {
            hidden = false;
            // Awake hides the progress bar, and DownloadableLevel turns it back on, so the state
            // method has to run after Awake.
            Awake();
            switch(myState) {
            case ActiveState.ACTIVATED:
                ActivateLevel();
                break;
            case ActiveState.DEACTIVATED:
                DeactivateLevel();
                break;
            case ActiveState.PURCHASABLE:
                PurchasableLevel();
                break;
            case ActiveState.DOWNLOADABLE:
                DownloadableLevel();
                break;
            }
        }
    }
}
