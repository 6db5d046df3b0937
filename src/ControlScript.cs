/*
 * Runs the arena's menus and settings from one object. Awake caches scene objects by name and
 * exposes the instance. Start resets the camera settings, language, effect toggles, MSAA slider
 * and map. Update routes the pause, help, map and inventory keys and drives the music state. The
 * overlays share flags on the player's Stats (paused, mapOpened, inventoryOpened, inputDisabled):
 * each opener refuses or closes the others, DisableControls sets inputDisabled, and EnableControls
 * clears it only when no map or inventory is open. The public methods are callbacks for UI
 * buttons, toggles and sliders, including spending level-up points.
 */
using UnityEngine;// import everything from scripting engine
using UnityEngine.UI;// import all UI
using UnityEngine.SceneManagement; // important

public class ControlScript : MonoBehaviour {
    
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static ControlScript instance;

    private Stats playerStats; // GOD object
    private AudioHandler audioHandler; // used for controlling music, sounds
    private InventoryHandler inventoryHandler; // used for inventory
    public RenderTexture minimapTexture; // the minimap component
    
    private Camera minimapCamera;
    public Toggle nemirstiba; // this toggle turns on and off player invincibility
    public Toggle nenogurdinamiba; // this toggle turns on and off player infinite stamina
    private UIHandler uiHandler; // used for drawing UI
    private CanvasGroup menuPanel; // darkness panel that appears when you enter the menu
    public Toggle dofToggle; // depth of field effect
    public Toggle ssaoToggle; // ambient occlusion effect
    private Scrollbar msaaSlider; // multi-sample anti-aliasing slider
    private Vector2 savedScreenRes;
    public Animator mapAnimator;
    public Animator mapButtonAnimator;

    private SmartLocalization.LanguageManager languageManager;
    private Animator mouseMachine;

    // called before start, on game object initialization
    void Awake(){
        instance = this;
        GameObject[] invisibles = GameObject.FindGameObjectsWithTag("invisible"); // makes objects invisible when they fail to aniamte
        foreach (GameObject invisible in invisibles){
            invisible.GetComponent<MeshRenderer>().enabled = false;
        }
        playerStats = GameObject.Find("player").GetComponent<Stats>();
        // MapCamera must be a child of player, and Update resizes its target texture.
        minimapCamera = GameObject.Find("player").GetComponent<Transform>().FindChild("MapCamera").GetComponent<Camera>();
        audioHandler = transform.FindChild("AudioHandler").gameObject.GetComponent<AudioHandler>();
        uiHandler = GameObject.Find("UIHandler").GetComponent<UIHandler>();
        inventoryHandler = GameObject.Find("InventoryHandler").GetComponent<InventoryHandler>();
        menuPanel = GameObject.Find("menu").GetComponent<CanvasGroup>();
        msaaSlider = GameObject.Find("MSAASlider").GetComponent<Scrollbar>();
        languageManager = SmartLocalization.LanguageManager.Instance;
        mouseMachine = GetComponent<Animator>();
    }

	// Use this for initialization
	void Start () {
        // Settings is static, so these defaults are written back on every scene load, including
        // RestartApp.
        Settings.cameraShake = true;
        Settings.cameraShakeIntensity = 1f;
        Settings.cameraFollowCursor = true;
        Settings.cameraSnappiness = 1.5f;
        Settings.arrowTimeout = 10;

        // The pressF1 prompt is removed after 10 seconds, or at once if OpenHelp runs first.
        Destroy(GameObject.Find("pressF1"), 10);
        languageManager.ChangeLanguage("en");
        uiHandler.RedrawLanguageText();

        // The toggles are only forced on at quality level 3; lower levels keep the toggles' scene
        // state.
        if(QualitySettings.GetQualityLevel() == 3) // ULTRA setting always has ambient occlusion ans depth of field turned on
        {
            dofToggle.isOn = true;
            ssaoToggle.isOn = true;
        }

        playerStats.paused = false; // just to be sure it is disabled

        menuPanel.alpha = 0f; // make the menu background invisible
        menuPanel.blocksRaycasts = false; // make the menu background unselectable

        // Maps the current AA sample count onto the slider's four stops; any other count leaves
        // the slider untouched.
        switch (QualitySettings.antiAliasing) // set MSAA setting to current setting
        {
            case 0:
                msaaSlider.value = 0;
                break;
            case 2:
                msaaSlider.value = 0.33f;
                break;
            case 4:
                msaaSlider.value = 0.66f;
                break;
            case 8:
                msaaSlider.value = 1;
                break;
        }
        SetSliderToMSAA();



        mapAnimator.gameObject.SetActive(true);
        // Playing at normalized time 1 jumps straight to the last frame of map_out, so the map
        // starts hidden without animating.
        mapAnimator.Play("map_out", 0, 1f); // start in complety closed state
        CloseHelp();
    }

    void Update()
    {
        // MUSIC & INPUT & LIGHT EFFECTS
        if (playerStats.underAttack || playerStats.timeSinceUnderAttack < 1) // if player was under attack within the last second, play fast music
        {
            // underAttack is a one-shot signal. Consuming it restarts timeSinceUnderAttack at 0,
            // so fast music holds until a full second passes without a new hit. Once the timer
            // passes 1 it stops advancing until the next hit.
            playerStats.underAtackInTheLastSecond = true;
            audioHandler.musicRequired = true;
            if (playerStats.underAttack)
            {
                playerStats.underAttack = false;
                playerStats.timeSinceUnderAttack = 0;
            }
            playerStats.timeSinceUnderAttack += Time.deltaTime;
        }
        else // make music calm
        {
            audioHandler.musicRequired = false;
            playerStats.underAtackInTheLastSecond = false;
        }
        if (playerStats.isDead) // cut the music when the player is dead
        {
            audioHandler.cutMusicOut = true;
        }

        // PAUSE
        if (Input.GetButtonDown("Pause")) {
            // Pause key priority: an open help panel is closed first, then an open inventory, and
            // otherwise the game pauses. When already paused, the key unpauses.
            if (GameObject.Find("Tut").GetComponent<CanvasGroup>().alpha > 0.5f)
            {
                CloseHelp();
            }
            else if (!playerStats.paused)
            {
                if (playerStats.inventoryOpened)
                {
                    CloseInventory();
                }
                else
                {
                    Pause();
                }
            }
            else
            {
                Unpause();
            }
        }
        if(Input.GetKeyDown(KeyCode.F1))
        {
            // F1 toggles help, though OpenHelp does nothing while the inventory, map or pause is
            // active.
            if (GameObject.Find("Tut").GetComponent<CanvasGroup>().alpha > 0.5f)
            {
                CloseHelp();
            }
            else
            {
                OpenHelp();
            }
        }

        // MAP
        if (Input.GetButtonDown("Map"))
        {
            FlipMap();
            // The map button's trigger is set whether or not FlipMap changed anything.
            mapButtonAnimator.SetTrigger("Normal");
        }

        // INVENTORY
        if (Input.GetButtonDown("Inventory") && !playerStats.paused)
        {
            // Ignored while paused; OpenInventory also refuses while the map is open.
            if (playerStats.inventoryOpened)
            {
                CloseInventory();
            }
            else
            {
                OpenInventory();
            }
        }

        // RESOLUTION RELATED STUFF
        if(savedScreenRes.y != Screen.height){
            // Released first because the size of a created RenderTexture cannot change; it is
            // recreated at the new size on next use.
            minimapCamera.targetTexture.Release();
            minimapTexture.height = (int) (Screen.height/4.21875f);
            minimapTexture.width = minimapTexture.height;
            savedScreenRes.y = Screen.height;
        }
    }

    public void changeTakesDamage()
    {
        // Inverted: with the nemirstiba toggle on, takesDamage is false.
        GameObject.Find("player").GetComponent<PlayerControl>().takesDamage = !nemirstiba.isOn;
    }

    public void changeGetsExhausted()
    {
        // Inverted in the same way: with the nenogurdinamiba toggle on, getsExhausted is false.
        GameObject.Find("player").GetComponent<PlayerControl>().getsExhausted = !nenogurdinamiba.isOn;
    }
    
    public void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    public void SetShake(bool shaking)
    {
        Settings.cameraShake = shaking;
    }

    public void SetFollow(bool following)
    {
        Settings.cameraFollowCursor = following;
    }

    public void CloseApp()
    {
        Application.Quit();
    }

    public void RestartApp()
    {
        // The scene reloads after this call returns, so Pause then Unpause first leaves timeScale
        // at 1, paused false and the menu panel hidden.
        SceneManager.LoadScene("arena");
        Pause();
        Unpause();
    }

    public void ChangeMSAA(float value)
    {
        // The slider value 0..1 picks a sample count by bands: below 0.2 is off, up to 0.5 is 2x,
        // up to 0.75 is 4x and above that is 8x. Values of exactly 0.2, 0.5 or 0.75 hit no band
        // and keep the current setting.
        if(value < 0.2f)
        {
            QualitySettings.antiAliasing = 0;
        }
        if(value > 0.2f && value < 0.5f)
        {
            QualitySettings.antiAliasing = 2;
        }
        if(value > 0.5f && value < 0.75f)
        {
            QualitySettings.antiAliasing = 4;
        }
        if(value > 0.75f)
        {
            QualitySettings.antiAliasing = 8;
        }
        SetSliderToMSAA();
    }

    void SetSliderToMSAA()
    {
        // The label is written from the live QualitySettings value, not the slider, so it shows
        // what was actually applied.
        switch (QualitySettings.antiAliasing)
        {
            case 0:
                msaaSlider.transform.FindChild("Value").GetComponent<Text>().text = "0x";
                break;
            case 2:
                msaaSlider.transform.FindChild("Value").GetComponent<Text>().text = "2x";
                break;
            case 4:
                msaaSlider.transform.FindChild("Value").GetComponent<Text>().text = "4x";
                break;
            case 8:
                msaaSlider.transform.FindChild("Value").GetComponent<Text>().text = "8x";
                break;
        }
    }

    public void Unpause() // unpauses the game
    {
        // paused is cleared before EnableControls, which still keeps input disabled while the map
        // or inventory is open.
        playerStats.paused = false; // turn off pausing variable
        Time.timeScale = 1; // resume time
        menuPanel.alpha = 0; // make the menu background invisible
        menuPanel.blocksRaycasts = false; // make the menu background unselectable
        EnableControls();
    }

    public void Pause() // pauses the game
    {
        playerStats.paused = true; // turn on pausing variable
        Time.timeScale = 0; // stop time
        menuPanel.alpha = 1; // make the menu backround visible
        menuPanel.blocksRaycasts = true; // make the menu background selectable
        DisableControls();
    }

    public void FlipMap(){
        // The map can't open or close while paused or with the inventory open; mapOpened flips
        // only after this check.
        if (playerStats.paused || playerStats.inventoryOpened)
            return;
        playerStats.mapOpened = !playerStats.mapOpened;
        if (playerStats.mapOpened){
            OpenMap();
        }else {
            CloseMap();
        }
    }

    void OpenMap(){
        mapAnimator.SetBool("open", true);
        mouseMachine.SetBool("inMenu", true);
        // map[1] plays on open and map[0] on close, both just in front of the Main Camera.
        audioHandler.PlaySound(audioHandler.map[1], null, GameObject.Find("Main Camera").transform.position + Vector3.forward, 1);
        DisableControls();
        CloseHelp();
    }

    void CloseMap(){
        mapAnimator.SetBool("open", false);
        mouseMachine.SetBool("inMenu", false);
        EnableControls();
        audioHandler.PlaySound(audioHandler.map[0], null, GameObject.Find("Main Camera").transform.position + Vector3.forward, 1);
    }

    void DisableControls(){
        playerStats.inputDisabled = true;
        NotifyMouseMachine.SetMenu();
    }

    void EnableControls(){
        // Guarded so that closing one overlay doesn't give input back while another still holds
        // it. paused is not part of this check.
        if (!playerStats.mapOpened && !playerStats.inventoryOpened){
            playerStats.inputDisabled = false;
            NotifyMouseMachine.UnsetMenu();
        }
    }

    public void CloseInventory()
    {
        playerStats.inventoryOpened = false;
        uiHandler.tooltip.GetComponent<CanvasGroup>().alpha = 0;

        EnableControls();

        inventoryHandler.laktaPanel.OnPointerClick(null);
    }

    public void OpenInventory()
    {
        // The map and inventory are exclusive: the inventory won't open over the map, and FlipMap
        // won't run over the inventory.
        if (playerStats.mapOpened)
            return;

        playerStats.inventoryOpened = true;

        DisableControls();

        CloseHelp();
    }

    public void GiveDzungurs()
    {
        // Adds 1,000,000 and refreshes the display through UpdateCash, whereas CollectorScript
        // calls RecalculateCash.
        playerStats.cash += 1000000;
        uiHandler.UpdateCash();
        audioHandler.PlaySound(audioHandler.coinMany[Random.Range(0, audioHandler.coinMany.Length)], GameObject.Find("Main Camera").transform, GameObject.Find("Main Camera").transform.position + Vector3.forward, 1);
    }
    
    public void SetEng()
    {
        // The language changes through the SmartLocalization manager, then RedrawLanguageText
        // updates the UI. Start forces English on every load.
        languageManager.ChangeLanguage("en");
        uiHandler.RedrawLanguageText();
    }

    public void SetLat()
    {
        languageManager.ChangeLanguage("lv");
        uiHandler.RedrawLanguageText();
    }

    public void OpenHelp()
    {
        // Help opens only when no inventory, map or pause is active, and removes the pressF1
        // prompt at once.
        if (!playerStats.inventoryOpened && !playerStats.mapOpened && !playerStats.paused)
        {
            GameObject.Find("Tut").GetComponent<CanvasGroup>().alpha = 1;
            GameObject.Find("Tut").GetComponent<CanvasGroup>().blocksRaycasts = true;
            Destroy(GameObject.Find("pressF1"));
        }
    }

    public void CloseHelp()
    {
        // Unconditional, so the overlay openers and the pause key can call it whether or not help
        // is shown.
        GameObject.Find("Tut").GetComponent<CanvasGroup>().alpha = 0;
        GameObject.Find("Tut").GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void tenHP()
    {
        // Spends one unspent level point for +10 base max health; with no points the button does
        // nothing.
        if(playerStats.unspentLevel > 0)
        {
            playerStats.baseMaxHealth += 10f;
            playerStats.unspentLevel--;
            playerStats.RecalculateStats();
            // The caption is the localized atlikusi_punkti text followed by the remaining point
            // count.
            GameObject.Find("levelUpCaption3").GetComponent<Text>().text = languageManager.GetTextValue("atlikusi_punkti") + playerStats.unspentLevel.ToString();
            if(playerStats.unspentLevel < 1)
            {
                // At zero points, the level-up panel's animator gets leveled set to false.
                GameObject.Find("LevelUpBg").GetComponent<Animator>().SetBool("leveled", false);
            }
        }
    }

    public void tenStam()
    {
        // Same flow as tenHP, but raises basemaxStamina by 10 instead.
        if (playerStats.unspentLevel > 0)
        {
            playerStats.basemaxStamina += 10f;
            playerStats.unspentLevel--;
            playerStats.RecalculateStats();
            GameObject.Find("levelUpCaption3").GetComponent<Text>().text = languageManager.GetTextValue("atlikusi_punkti") + playerStats.unspentLevel.ToString();
            if (playerStats.unspentLevel < 1)
            {
                GameObject.Find("LevelUpBg").GetComponent<Animator>().SetBool("leveled", false);
            }
        }
    }

    public void OpenGreenlight()
    {
        Application.OpenURL("https://greenlight.example/game");
    }

}
