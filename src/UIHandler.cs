/*
 * Drives the game's on-screen interface from the player's Stats component. Each LateUpdate copies
 * health, XP, stamina and power-attack values into bars and labels, keeps the tooltip beside the
 * mouse, and slides the character, shop and cash panels toward their open or closed spots.
 * Inventory and equipment slots owned by InventoryHandler are drawn by placing a scaled copy of
 * each item's 3D ground model inside the slot. Tooltip rows are cloned from the emptyLine template
 * into one of two lists, the hover tooltip or the enchant description; printing only appends rows,
 * and the Clear methods remove them. A stats form lists player totals whose rows carry a StatsDrag
 * with a stat id, the int overload of PrintTooltip explains one such stat, and RedrawLanguageText
 * reapplies localized text to named scene objects.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// Every reference and row list is set up in Awake, so no public method may be called on this
/// component before Awake has run.
/// </summary>
public class UIHandler : MonoBehaviour
{
    /// <summary>
    /// Player values read every frame and by every text builder; taken from the object named
    /// "player".
    /// </summary>
    private Stats stats;

    /// <summary>
    /// Owns the inventoryPanels and equipPanels slot arrays and the emptyItem placeholder that
    /// DrawSlot puts into slots with no model.
    /// </summary>
    private InventoryHandler inventoryHandler;

    //MATH
    private Camera playerCamera;
    private Transform playerTrans;
    /// <summary>
    /// Scratch values written by each UICoordFromWorldCoord call; they hold only the latest call's
    /// result and nothing else reads them.
    /// </summary>
    private float xkoef, ykoef;
    private Vector3 tempPos;

    //STAMINA
    public Bar staminaBar;
    /// <summary>
    /// Marker on the stamina bar whose width shows what a dash costs; LateUpdate derives its width
    /// each frame and never lets it fall below 81.
    /// </summary>
    public RectTransform staminaRollcost;
    public Image staminaBarImage;
    /// <summary>
    /// Tracks whether staminaBarImage is currently shown, so LateUpdate toggles the image only when
    /// the state changes; it starts false, so the first frame with enough stamina turns the image
    /// on.
    /// </summary>
    private bool staminaBarEnabled;

    //OTHER BARS
    public Bar healthBar;
    public Bar xpBar;
    /// <summary>
    /// Shown only while the player charges a power attack; its Scrollbar size serves as the fill
    /// amount.
    /// </summary>
    private RectTransform powerAttackBar;
    private Scrollbar powerAttackBarScrollbar;

    //TEXT
    public Text levelText, hpText, xpText, cashText;
    /// <summary>
    /// Animator on the "Icon" sibling of cashText; UpdateCash bounces it together with the text's
    /// own animator.
    /// </summary>
    private Animator cashStackAnimator;

    //OBJECTS REQUIRING TWEAKING
    public RectTransform mainCanvas, charScreenRenderer, shopScreenRenderer, cashScreenRenderer, tooltip, statsForm, enchantDescription;
    /// <summary>
    /// Repositioned each frame to a point two world units above the player, converted to canvas
    /// coordinates.
    /// </summary>
    private RectTransform levelUpText;
    /// <summary>
    /// Public and never written here: whatever value it holds is multiplied by 100 and applied to
    /// the ShakeControl transform every frame.
    /// </summary>
    public Vector2 screenShakeVector;

    //ICONS FOR ITEMS
    public Sprite[] icon, equipIcon;
    public RectTransform singleIcon;
    /// <summary>
    /// Mouse position in canvas units, recomputed each frame before the tooltip is moved.
    /// </summary>
    private Vector2 mouseCanvasPosition;
    /// <summary>
    /// Slide targets for the character, shop and cash panels; LateUpdate picks them from the
    /// inventory and shop flags and eases each panel toward its target.
    /// </summary>
    private Vector3 inventoryPosTarget, shopPosTarget, cashPosTarget;
    /// <summary>
    /// Each axis is held at 0 or 1, and the tooltip's real pivot eases toward it so the tooltip
    /// flips sides smoothly near the screen edges.
    /// </summary>
    private Vector2 tooltipPivotTarget;

    /// <summary>
    /// Although public, Awake replaces it with a new empty list, so nothing assigned in the
    /// Inspector survives; AddTooltipText appends the hover-tooltip rows here.
    /// </summary>
    public List<RectTransform> tooltipText;
    /// <summary>
    /// Rows of the stats form and of the enchant description; each list is emptied and its objects
    /// destroyed by DrawStatsText and ClearEnchantText respectively.
    /// </summary>
    private List<RectTransform> statsText, enchantText;
    /// <summary>
    /// Template for every row: it needs children named "Text" and "Icon" and a
    /// HorizontalLayoutGroup, and stats rows also need a Button component.
    /// </summary>
    public RectTransform emptyLine;
    /// <summary>
    /// Fonts swapped onto individual rows: capsFont for headers and names, italicsFont for
    /// descriptive lines.
    /// </summary>
    public Font italicsFont, capsFont;
    private RectTransform shakeTransform;

    //INVENTORY COMPONENTS
    private float itemScale = 110f;

    //COLORS FOR TEXT IN TOOLTIP
    public Color normal = new Color(0.698f, 0.698f, 0.658f), good = new Color(0.1f, 0.4f, 0.1f),
        bad = new Color(0.9f, 0.25f, 0.25f), tier00 = new Color(0.4f, 0.4f, 0.4f), tier0 = new Color(0.85f, 0.85f, 0.8f),
        tier1 = new Color(0.5f, 0.85f, 0.5f), tier2 = new Color(0.5f, 0.5f, 0.85f),
        tier3 = new Color(0.85f, 0.5f, 0.5f), tier4 = new Color(0.9f, 0.9f, 0.3f), tier5 = new Color(0.9f, 0.9f, 0.3f);

    //PROCESSING
    private float lastStaminaBarSize;
    /// <summary>
    /// Dash-cost width the rollcost marker eases toward while no dash or power-attack cooldown is
    /// shrinking it.
    /// </summary>
    private Vector2 targetRollcostSize;

    /// <summary>
    /// Label written by UpdateEnemiesSlain; found once by name in Awake.
    /// </summary>
    private Text enemiesSlainText;

    /// <summary>
    /// Shared SmartLocalization instance; every visible string in this component goes through its
    /// GetTextValue with a key.
    /// </summary>
    private LanguageManager languageManager;
    /// <summary>
    /// Caches scene references by object name; GameObject.Find only returns active objects, so each
    /// named object must be active when the scene loads or the matching field stays unset and later
    /// use throws.
    /// </summary>
    void Awake()
    {
        // The same "player" object supplies both the Stats component here and the transform used
        // for the level-up text.
        stats = GameObject.Find("player").GetComponent<Stats>();
        inventoryHandler = GameObject.Find("InventoryHandler").GetComponent<InventoryHandler>();

        // ShakeControl is looked up among the children of this object's parent, not globally.
        shakeTransform = transform.parent.FindChild("ShakeControl").GetComponent<RectTransform>();

        levelUpText = GameObject.Find("levelUpText").GetComponent<RectTransform>();
        playerCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        playerTrans = GameObject.Find("player").transform;
        tooltipText = new List<RectTransform>();
        enchantText = new List<RectTransform>();
        statsText = new List<RectTransform>();
        // The cash icon animator sits on an "Icon" child of cashText's parent, so the text and
        // icon must share that parent in the hierarchy.
        cashStackAnimator = cashText.gameObject.transform.parent.transform.FindChild("Icon").GetComponent<Animator>();
        // The same PowerAttackBar object is found twice, once for its RectTransform to toggle it
        // and once for its Scrollbar to set the fill.
        powerAttackBar = GameObject.Find("PowerAttackBar").GetComponent<RectTransform>();
        powerAttackBarScrollbar = GameObject.Find("PowerAttackBar").GetComponent<Scrollbar>();

        languageManager = LanguageManager.Instance;

        enemiesSlainText = GameObject.Find("numberOfEnemiesSlain").GetComponent<Text>();
    }

    /// <summary>
    /// Draws every slot and the cash label once, after Awake has filled in the inventory and stats
    /// references they read.
    /// </summary>
    void Start()
    {
        ReDrawInventoryItems();
        ReDrawEquipItems();
        UpdateCash();
    }

    /// <summary>
    /// Runs after every Update in the frame, so the bars and panels reflect stat changes made
    /// during that frame.
    /// </summary>
    void LateUpdate()
    {
        // Stamina fill is the current-to-max ratio; with 40 of 100 stamina the bar gets 0.4.
        staminaBar.barAmount = stats.currentStamina / stats.currentMaxStamina;

        // Holds while a dash is still running, or while the power-attack cooldown timer is below
        // its full time minus 0.4; with a cooldown time of 1.0 this branch lasts while the timer
        // is under 0.6.
        if (stats.timeSinceDash < stats.dashDuration || stats.powerAttackCooldownTimer < stats.powerAttackCooldownTime - 0.4f)
        {
            // Width of the marker's parent now; the parent is what changes while stamina is being
            // spent.
            float shrinkAmount = staminaRollcost.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
            // Narrows the marker by exactly how much the parent shrank since last frame, so it
            // moves in step with the parent; if the parent went from 500 to 480, the marker loses
            // 20. Height stays fixed at 64.
            staminaRollcost.sizeDelta = new Vector2(staminaRollcost.sizeDelta.x - (lastStaminaBarSize - shrinkAmount), 64f);
        }
        else
        {
            // Target width maps the dash cost onto an 850-unit span plus a 45-unit base: a cost of
            // 20 against 100 max stamina gives 0.2 * 850 + 45 = 215.
            targetRollcostSize = new Vector2((stats.currentDashCost / stats.currentMaxStamina) * 850f + 45f, 64f);
            // Eases toward the target by a fraction of the remaining gap that depends on frame
            // time; at 60 frames per second that is about 8 percent per frame.
            staminaRollcost.sizeDelta = Vector2.Lerp(staminaRollcost.sizeDelta, targetRollcostSize, Time.deltaTime * 5f);
        }

        // Floor for the marker width, applied after both branches so even a large shrink cannot
        // drop it below 81.
        if (staminaRollcost.sizeDelta.x < 81)
        {
            staminaRollcost.sizeDelta = new Vector2(81f, 64f);
        }

        // Hides the stamina image once a dash costs more than the stamina left.
        if (stats.currentDashCost > stats.currentStamina && staminaBarEnabled == true)
        {
            staminaBarImage.enabled = false;
            staminaBarEnabled = false;
        }
        // Shows the image again only when stamina exceeds the dash cost by one twentieth of max
        // stamina; with cost 20 and max 100 it hides below 20 and reappears above 25, so it does
        // not flicker around the threshold.
        if (stats.currentDashCost + (stats.currentMaxStamina / 20) < stats.currentStamina && staminaBarEnabled == false)
        {
            staminaBarImage.enabled = true;
            staminaBarEnabled = true;
        }

        // Stored after the shrink step so that next frame's shrink compares against this frame's
        // parent width.
        lastStaminaBarSize = staminaRollcost.transform.parent.GetComponent<RectTransform>().sizeDelta.x;

        //UPDATE LEVEL UP TEXT
        levelUpText.localPosition = UICoordFromWorldCoord(playerTrans.position + Vector3.up + Vector3.up);

        // The power-attack bar exists on screen only during charging; it is deactivated whenever
        // charging stops.
        if (!stats.chargingPowerAttack)
        {
            powerAttackBar.gameObject.SetActive(false);
        }
        else
        {
            powerAttackBar.gameObject.SetActive(true);
            // Fill is charge progress; 0.75 seconds into a 1.5 second charge gives 0.5.
            powerAttackBarScrollbar.size = stats.powerChargeTimer / stats.powerChargeTime;
        }

        //UPDATE BARS
        healthBar.barAmount = stats.currentHealth / stats.currentMaxHealth;
        // XP fill is current XP over the amount required for the next level.
        xpBar.barAmount = stats.charXP / stats.requiredXP;
        // The "0." format rounds to a whole number and prints no decimal point.
        levelText.text = stats.charLevel.ToString("0.");
        // Clamped at zero so negative health prints as 0.
        hpText.text = Mathf.Clamp(stats.currentHealth, 0, float.PositiveInfinity).ToString("0.");
        // Shown as current over required, both rounded, for example "45/120".
        xpText.text = stats.charXP.ToString("0.") + "/" + stats.requiredXP.ToString("0.");

        //UPDATE FOLLOW CURSOR STUFF
        mouseCanvasPosition = new Vector2(Input.mousePosition.x / Screen.width * mainCanvas.sizeDelta.x, Input.mousePosition.y / Screen.height * mainCanvas.sizeDelta.y);
        // Places the tooltip at the mouse, at z -1000 on the canvas.
        tooltip.anchoredPosition3D = new Vector3(mouseCanvasPosition.x, mouseCanvasPosition.y, -1000f);

        // When the mouse is closer to the bottom than the tooltip is tall, the pivot moves to the
        // bottom so the tooltip opens upward and stays on screen; otherwise it hangs below the
        // cursor.
        if (mouseCanvasPosition.y < tooltip.sizeDelta.y)
            tooltipPivotTarget = new Vector2(tooltipPivotTarget.x, 0f);
        else
            tooltipPivotTarget = new Vector2(tooltipPivotTarget.x, 1f);

        // Near the right edge, where the tooltip would overflow, the pivot moves to the right side
        // so the tooltip opens to the left of the cursor.
        if (mouseCanvasPosition.x > mainCanvas.sizeDelta.x - tooltip.sizeDelta.x)
            tooltipPivotTarget = new Vector2(1f, tooltipPivotTarget.y);
        else
            tooltipPivotTarget = new Vector2(0f, tooltipPivotTarget.y);

        // Pivot eases toward its target, which lets the tooltip slide rather than jump when it
        // flips sides.
        tooltip.pivot = Vector2.Lerp(tooltip.pivot, tooltipPivotTarget, Time.deltaTime * 13);

        // Shake offset is the vector scaled by 100 into canvas units; a vector of (0.05, -0.02)
        // moves the layer by (5, -2).
        shakeTransform.localPosition = new Vector3(screenShakeVector.x * 100f, screenShakeVector.y * 100f, 0f);

        // Open inventory: the character screen slides in at (32, -32) and the cash display moves
        // to its open spot.
        if (stats.inventoryOpened)
        {
            inventoryPosTarget = new Vector3(32, -32, 300f);
            cashPosTarget = new Vector3(97, 410f, 300f);
            // In a shop with the inventory open, the shop panel goes one panel width plus 32 to
            // the left; outside a shop it keeps the target it last had.
            if (stats.inShop)
            {
                shopPosTarget = new Vector3(-shopScreenRenderer.sizeDelta.x - 32f, -32, 0f);
            }
        }
        else
        {
            // Closed inventory: the character screen parks one panel width plus 32 to the left and
            // the shop panel returns to (32, -32).
            cashPosTarget = new Vector3(30, 378f, 300f);
            inventoryPosTarget = new Vector3(-charScreenRenderer.sizeDelta.x - 32f, -32, 300f);
            shopPosTarget = new Vector3(32, -32, 0f);
        }
        // anchoredPosition is a Vector2, so the z part of these targets is dropped on assignment;
        // each panel closes about a third of its remaining distance per frame at 60 frames per
        // second.
        charScreenRenderer.anchoredPosition = Vector3.Lerp(charScreenRenderer.anchoredPosition, inventoryPosTarget, Time.deltaTime * 20f);
        shopScreenRenderer.anchoredPosition = Vector3.Lerp(shopScreenRenderer.anchoredPosition, shopPosTarget, Time.deltaTime * 20f);
        cashScreenRenderer.anchoredPosition = Vector3.Lerp(cashScreenRenderer.anchoredPosition, cashPosTarget, Time.deltaTime * 20f);
    }

    RectTransform CreateItemPanel(Item item)
    {
        RectTransform newItemPanel = null;

        return newItemPanel;
    }

    /// <summary>
    /// Redraws every inventory slot and stamps it with slot type 1 and its array index, values the
    /// slot's DragScript carries for later use.
    /// </summary>
    void ReDrawInventoryItems()
    {
        for (int i = 0; i < inventoryHandler.inventoryPanels.Length; i++)
        {
            // The array element itself is passed by reference, so DrawSlot works directly on the
            // stored slot.
            DrawSlot(ref inventoryHandler.inventoryPanels[i]);

            inventoryHandler.inventoryPanels[i].slotType = 1;
            inventoryHandler.inventoryPanels[i].slotNumber = i;
        }
    }

    /// <summary>
    /// Puts the given item at its parent's local origin.
    /// </summary>
    public void BindItemToMouse(RectTransform item)
    {
        item.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Same as the inventory pass but for equipment slots, which get slot type 0; equipPanels[0] is
    /// also read as the weapon slot by the damage stat tooltip.
    /// </summary>
    void ReDrawEquipItems()
    {
        for (int i = 0; i < inventoryHandler.equipPanels.Length; i++)
        {
            DrawSlot(ref inventoryHandler.equipPanels[i]);

            inventoryHandler.equipPanels[i].slotType = 0;
            inventoryHandler.equipPanels[i].slotNumber = i;
        }
    }

    /// <summary>
    /// Replaces the 3D model shown in one slot with a fresh copy of the slot item's ground model,
    /// scaled to fit and centered; a slot whose item has no model is given the inventory's empty
    /// item instead.
    /// </summary>
    void DrawSlot(ref DragScript slot)
    {
        // Removes the earlier model, found as the first MeshRenderer among the slot's children;
        // Destroy only takes effect at the end of the frame, and only one such child is removed
        // per call.
        if (slot.GetComponentInChildren<MeshRenderer>() != null)
        {
            Destroy(slot.GetComponentInChildren<MeshRenderer>().gameObject);
        }
        if (slot.itemInSlot.groundModel != null)
        {
            // The copy is made from the item's groundModel prefab, and its reference is stored on
            // the slot as itemModel.
            Transform newItem = Instantiate(slot.GetComponent<DragScript>().itemInSlot.groundModel);

            slot.itemModel = newItem;

            // Assigning parent keeps the world pose, so the local scale, position and rotation set
            // below are what finally place the model.
            newItem.parent = slot.GetComponent<RectTransform>();

            // Moved to the UI layer, and its shadows turned off below, so it renders as a flat
            // icon in the slot.
            newItem.gameObject.layer = LayerMask.NameToLayer("UI");

            newItem.gameObject.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            newItem.gameObject.GetComponent<MeshRenderer>().receiveShadows = false;

            //CENTERING AND SCALING
            Bounds bounds = newItem.GetComponent<MeshRenderer>().bounds;
            // Largest half-extent of the model's bounds over the three axes; the bounds are read
            // before the model is rescaled.
            float extX = Mathf.Max(bounds.extents.x, bounds.extents.y, bounds.extents.z);
            // Scales uniformly so the largest half-extent becomes itemScale; a half-extent of 0.5
            // gives scale 220, making the model's longest side 220 units across.
            newItem.localScale = new Vector3(itemScale / extX, itemScale / extX, itemScale / extX);

            // Starts at the slot's center (half width right, half height down) and subtracts the
            // scaled bounds center, so an off-center mesh still lands in the middle; z -30 puts it
            // in front of the slot.
            newItem.localPosition = new Vector3(slot.GetComponent<RectTransform>().sizeDelta.x / 2f - (bounds.center.x * (itemScale / extX)),
                -slot.GetComponent<RectTransform>().sizeDelta.y / 2f - (bounds.center.z * (itemScale / extX)), -30f);

            // Default pose for every item type, turned 180 degrees about Y.
            newItem.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

            // Weapons are laid on their side; since that rotation swaps which mesh axes face the
            // screen, the centering offset uses the bounds center's y and x instead of x and z.
            if (slot.itemInSlot.type == (int)ItemType.weapon)
            {
                newItem.localRotation = Quaternion.Euler(new Vector3(90, 90, 0));
                newItem.localPosition = new Vector3(slot.GetComponent<RectTransform>().sizeDelta.x / 2f - (bounds.center.y * (itemScale / extX)),
                    -slot.GetComponent<RectTransform>().sizeDelta.y / 2f + (bounds.center.x * (itemScale / extX)), -30f);
            }

            // Boots are tipped forward 90 degrees about X, so the vertical offset uses the bounds
            // center's y instead of z.
            if (slot.itemInSlot.type == (int)ItemType.boots)
            {
                newItem.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                newItem.localPosition = new Vector3(slot.GetComponent<RectTransform>().sizeDelta.x / 2f - (bounds.center.x * (itemScale / extX)),
                    -slot.GetComponent<RectTransform>().sizeDelta.y / 2f + (bounds.center.y * (itemScale / extX)), -30f);
            }
        }
        else
        {
            // No model to show: the slot gets the shared placeholder item from the inventory.
            slot.itemInSlot = inventoryHandler.emptyItem;
        }
    }

    /// <summary>
    /// Destroys every hover-tooltip row and starts a new empty list; call it before printing a new
    /// tooltip, because printing only appends.
    /// </summary>
    public void ClearTooltipText()
    {
        for (int i = 0; i < tooltipText.Count; i++)
        {
            Destroy(tooltipText[i].gameObject);
        }
        tooltipText = new List<RectTransform>();
    }

    /// <summary>
    /// Same clearing for the enchant-description rows.
    /// </summary>
    public void ClearEnchantText()
    {
        for (int i = 0; i < enchantText.Count; i++)
        {
            Destroy(enchantText[i].gameObject);
        }
        enchantText = new List<RectTransform>();
    }

    /// <summary>
    /// Adds one row to either the hover tooltip or the enchant description; text, text color, icon
    /// color and icon sprite all come from the arguments, and padded rows are indented by 50.
    /// </summary>
    public void AddTooltipText(bool padded, Sprite sprite, string text, Color color, bool toEnchant)
    {
        // Clones the emptyLine template; the clone's "Text" and "Icon" children are filled in
        // below.
        RectTransform newTooltipText = Instantiate(emptyLine);
        if (!toEnchant)
            newTooltipText.SetParent(tooltip);
        else
            newTooltipText.SetParent(enchantDescription);
        // SetParent keeps world transform by default, so scale and position are reset to fit the
        // row into the layout.
        newTooltipText.localScale = new Vector3(1f, 1f, 1f);
        newTooltipText.localPosition = new Vector3(0f, 0f, 0f);

        if (padded)
            newTooltipText.GetComponent<HorizontalLayoutGroup>().padding.left = 50;

        newTooltipText.FindChild("Text").GetComponent<Text>().text = text;
        newTooltipText.FindChild("Text").GetComponent<Text>().color = color;

        newTooltipText.FindChild("Icon").GetComponent<Image>().color = color;
        newTooltipText.FindChild("Icon").GetComponent<Image>().sprite = sprite;

        // The new row is always the last list element; PrintTooltip restyles it right after the
        // call through that position.
        if (!toEnchant)
            tooltipText.Add(newTooltipText);
        else
            enchantText.Add(newTooltipText);
    }

    /// <summary>
    /// Builds the rows describing an item: its tier-colored name, its summed stats, its
    /// description, and then its bonus and the bonus's separate effects. With toEnchant the item
    /// stats and descriptions are skipped and each stored bonus effect gets its own group of rows.
    /// </summary>
    public void PrintTooltip(Item item, bool toEnchant)
    {
        // Refers to the same list AddTooltipText appends to, so the last element here is always
        // the row just added.
        List<RectTransform> currenTooltipText;
        if (toEnchant)
            currenTooltipText = enchantText;
        else
            currenTooltipText = tooltipText;

        Color partColor;
        // Picks the name color by bonus tier: below 0 gives tier00, below 1 tier0, and so on up to
        // 5 or more giving tier5; a tier of 2.0 lands on tier2.
        if (item.bonus.tier < 0)
            partColor = tier00;
        else if (item.bonus.tier < 1)
            partColor = tier0;
        else if (item.bonus.tier < 2)
            partColor = tier1;
        else if (item.bonus.tier < 3)
            partColor = tier2;
        else if (item.bonus.tier < 4)
            partColor = tier3;
        else if (item.bonus.tier < 5)
            partColor = tier4;
        else
            partColor = tier5;

        // In the enchant view an item whose bonus tier is 0 gets one header line from a localized
        // key, colored by tier.
        if (toEnchant && item.bonus.tier == 0)
        {
            AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("nav_parveidojuma"), 
                color: partColor, toEnchant: toEnchant);
        }

        string itemName;
        // Name line is wrapped in dashes; with a bonus the localized bonus name comes first and
        // the item name follows with its first letter lowercased.
        if (!toEnchant)
        {
            itemName = "- ";
            // A bonus name of "Sharp" and an item name of "Sword" give "- Sharp sword -".
            if (item.bonus.name != string.Empty && item.bonus.name != null)
                itemName += languageManager.GetTextValue(item.bonus.name)
                    + " " + languageManager.GetTextValue(item.name).Substring(0, 1).ToLower()
                        + languageManager.GetTextValue(item.name).Substring(1, languageManager.GetTextValue(item.name).Length - 1) + " -";
            else
                itemName += languageManager.GetTextValue(item.name) + " -";

            AddTooltipText(padded: false, sprite: null, text: itemName, color: partColor, toEnchant: toEnchant);
            // The row just added is restyled in the caps font.
            currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
            // Row with no text and font size 30, used as a small gap under the name.
            AddTooltipText(padded: false, sprite: null, text: null, color: normal, toEnchant: toEnchant);
            currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 30;

            // Item types numbered below amulet show a damage row and an attacks-per-second row
            // even when the value is zero.
            if (item.type < (int)ItemType.amulet)
                AddTooltipText(padded: true, sprite: icon[0], text: (item.dmg + item.bonus.dmg).ToString("0."), color: normal, toEnchant: toEnchant);
            // Attacks per second is 1 over the attack time shortened by the summed speed percent:
            // attack time 0.5 with 0.2 plus 0.3 speed gives 0.5 / 1.5, so the row shows "3.00".
            if (item.type < (int)ItemType.amulet)
                AddTooltipText(padded: true, sprite: icon[2], text: (1 / (item.attackTime / (1 + item.attackSpeedPercent + item.bonus.attackSpeedPercent))).ToString("0.00"), color: normal, toEnchant: toEnchant);

            // Each remaining stat row appears only when item plus bonus is not near zero;
            // "+#;-#;0." prints a sign and rounds, so 12.6 shows "+13" and -3 shows "-3".
            if (!Mathf.Approximately(item.health + item.bonus.health, 0f))
                AddTooltipText(padded: true, sprite: icon[1], text: (item.health + item.bonus.health).ToString("+#;-#;0."), color: normal, toEnchant: toEnchant);
            // Amulet and later types show damage and attack speed as signed bonuses here instead
            // of the plain rows above.
            if (!Mathf.Approximately(item.dmg + item.bonus.dmg, 0f) && item.type >= (int)ItemType.amulet)
                AddTooltipText(padded: true, sprite: icon[0], text: (item.dmg + item.bonus.dmg).ToString("+#;-#;0."), color: normal, toEnchant: toEnchant);
            if (!Mathf.Approximately(item.attackSpeedPercent + item.bonus.attackSpeedPercent, 0f) && item.type >= (int)ItemType.amulet)
                AddTooltipText(padded: true, sprite: icon[2], text: ((item.attackSpeedPercent + item.bonus.attackSpeedPercent) * 100f).ToString("+#;-#;0.") + "%", color: normal, toEnchant: toEnchant);
            if (!Mathf.Approximately(item.critPercent + item.bonus.critPercent, 0f))
                AddTooltipText(padded: true, sprite: icon[8], text: ((item.critPercent + item.bonus.critPercent) * 100f).ToString("+#;-#;0.") + "%", color: normal, toEnchant: toEnchant);

            if (!Mathf.Approximately(item.stamina + item.bonus.stamina, 0f))
                AddTooltipText(padded: true, sprite: icon[3], text: (item.stamina + item.bonus.stamina).ToString("+#;-#;0."), color: normal, toEnchant: toEnchant);
            if (!Mathf.Approximately(item.movespeedPercent + item.bonus.movespeedPercent, 0f))
                AddTooltipText(padded: true, sprite: icon[5], text: ((item.movespeedPercent + item.bonus.movespeedPercent) * 100f).ToString("+#;-#;0.") + "%", color: normal, toEnchant: toEnchant);

            // Only weapons list projectiles, and the count shown is the extra projectiles plus 1,
            // so 2 extra shows "3".
            if ((item.numberOfProjectiles + item.bonus.numberOfProjectiles) > 0 && item.type == (int)ItemType.weapon)
                AddTooltipText(padded: true, sprite: icon[6], text: (item.numberOfProjectiles + item.bonus.numberOfProjectiles + 1).ToString(), color: normal, toEnchant: toEnchant);

            if ((item.pierceCount + item.bonus.pierceCount) > 0 && item.type == (int)ItemType.weapon)
                AddTooltipText(padded: true, sprite: icon[7], text: (item.pierceCount + item.bonus.pierceCount).ToString(), color: normal, toEnchant: toEnchant);

            // Shockwave is a yes-or-no effect from either the item or its bonus and shows as one
            // localized line.
            if (item.emitShockWave || item.bonus.emitShockWave == true)
                AddTooltipText(padded: true, sprite: null, text: languageManager.GetTextValue("rada_triecienvilni"), color: normal, toEnchant: toEnchant);

            if (!Mathf.Approximately(item.shockWavePercent + item.bonus.shockWavePercent, 0f))
                AddTooltipText(padded: true, sprite: null, text: (languageManager.GetTextValue("triecienvilna_izmers") + ((item.shockWavePercent + item.bonus.shockWavePercent) * 100f).ToString("+#;-#;0.") + "%"), color: normal, toEnchant: toEnchant);

            // Item description comes after a blank row, in italics at font size 60.
            if (item.tooltip != null)
            {
                AddTooltipText(padded: false, sprite: null, text: null, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue(item.tooltip), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 60;
            }
        }

        // Bonus section; it is entered unless the bonus name is the empty string.
        if (item.bonus.name != string.Empty)
        {
            // Blank separator row in the hover tooltip only.
            if (!toEnchant)
            AddTooltipText(padded: false, sprite: null, text: null, color: normal, toEnchant: toEnchant);
            // Bonus name line, wrapped in dashes, in the tier color and caps font.
            AddTooltipText(padded: false, sprite: null, text: "- " + languageManager.GetTextValue(item.bonus.name) + " -", color: partColor, toEnchant: toEnchant);
            currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;

            // Hover tooltip only: a copy of the name row's icon is added as a second icon, with
            // its sprite chosen by how many effects the bonus holds (two effects gives icon[10])
            // and drawn in white.
            if (item.bonus.tooltipBonuses != null && toEnchant == false)
            {
                RectTransform gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.GetComponent<Image>().sprite = icon[8 + item.bonus.tooltipBonuses.Count];
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = Color.white;
            }

            // Bonus description, in the same italic style as the item description; hover tooltip
            // only.
            if (item.bonus.tooltip != string.Empty && !toEnchant)
            {
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue(item.bonus.tooltip), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 60;
            }

            if (item.bonus.tooltipBonuses != null)
            {
                // Enchant view: one group of rows for each stored effect, all gains first and then
                // all losses.
                if (toEnchant)
                {
                    for (int i = 0; i < item.bonus.tooltipBonuses.Count; i++)
                    {
                        // Gains must exceed 0.001 and are drawn in the good color; integer counts
                        // only need to be above zero.
                        if (item.bonus.tooltipBonuses[i].dmg > 0.001f)
                            AddTooltipText(padded: true, sprite: icon[0], text: item.bonus.tooltipBonuses[i].dmg.ToString("+#;-#;0."), color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].health > 0.001f)
                            AddTooltipText(padded: true, sprite: icon[1], text: item.bonus.tooltipBonuses[i].health.ToString("+#;-#;0."), color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].attackSpeedPercent > 0.001f)
                            AddTooltipText(padded: true, sprite: icon[2], text: (item.bonus.tooltipBonuses[i].attackSpeedPercent * 100f).ToString("+#;-#;0.") + "%",
                                color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].critPercent > 0.001f)
                            AddTooltipText(padded: true, sprite: icon[8], text: (item.bonus.tooltipBonuses[i].critPercent * 100f).ToString("+#;-#;0.") + "%", color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].stamina > 0.001f)
                            AddTooltipText(padded: true, sprite: icon[3], text: item.bonus.tooltipBonuses[i].stamina.ToString("+#;-#;0."), color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].movespeedPercent > 0.001f)
                            AddTooltipText(padded: true, sprite: icon[5], text: (item.bonus.tooltipBonuses[i].movespeedPercent * 100f).ToString("+#;-#;0.") + "%",
                                color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].numberOfProjectiles > 0)
                            AddTooltipText(padded: true, sprite: icon[6], text: item.bonus.tooltipBonuses[i].numberOfProjectiles.ToString(), color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].pierceCount > 0)
                            AddTooltipText(padded: true, sprite: icon[7], text: item.bonus.tooltipBonuses[i].pierceCount.ToString(), color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].emitShockWave == true)
                            AddTooltipText(padded: true, sprite: null, text: languageManager.GetTextValue("rada_triecienvilni"), color: good, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].shockWavePercent > 0.001f)
                            AddTooltipText(padded: true, sprite: null, text: (languageManager.GetTextValue("triecienvilna_izmers") + (item.bonus.tooltipBonuses[i].shockWavePercent * 100f).ToString("+#;-#;0.") + "%"),
                                color: good, toEnchant: toEnchant);

                        // Losses must be below -0.001 and are drawn in the bad color; shockwave
                        // can only appear as a gain because it is a yes-or-no value.
                        if (item.bonus.tooltipBonuses[i].dmg < -0.001f)
                            AddTooltipText(padded: true, sprite: icon[0], text: item.bonus.tooltipBonuses[i].dmg.ToString("+#;-#;0."), color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].health < -0.001f)
                            AddTooltipText(padded: true, sprite: icon[1], text: item.bonus.tooltipBonuses[i].health.ToString("+#;-#;0."), color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].attackSpeedPercent < -0.001f)
                            AddTooltipText(padded: true, sprite: icon[2], text: (item.bonus.tooltipBonuses[i].attackSpeedPercent * 100f).ToString("+#;-#;0.") + "%",
                                color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].critPercent < -0.001f)
                            AddTooltipText(padded: true, sprite: icon[8], text: (item.bonus.tooltipBonuses[i].critPercent * 100f).ToString("+#;-#;0.") + "%", color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].stamina < -0.001f)
                            AddTooltipText(padded: true, sprite: icon[3], text: item.bonus.tooltipBonuses[i].stamina.ToString("+#;-#;0."), color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].movespeedPercent < -0.001f)
                            AddTooltipText(padded: true, sprite: icon[5], text: (item.bonus.tooltipBonuses[i].movespeedPercent * 100f).ToString("+#;-#;0.") + "%",
                                color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].numberOfProjectiles < 0)
                            AddTooltipText(padded: true, sprite: icon[6], text: item.bonus.tooltipBonuses[i].numberOfProjectiles.ToString(), color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].pierceCount < 0)
                            AddTooltipText(padded: true, sprite: icon[7], text: item.bonus.tooltipBonuses[i].pierceCount.ToString(), color: bad, toEnchant: toEnchant);
                        if (item.bonus.tooltipBonuses[i].shockWavePercent < -0.001f)
                            AddTooltipText(padded: true, sprite: null, text: (languageManager.GetTextValue("triecienvilna_izmers") + (item.bonus.tooltipBonuses[i].shockWavePercent * 100f).ToString("+#;-#;0.") + "%"),
                                color: bad, toEnchant: toEnchant);


                        // Marks the end of each effect group by adding a white icon[9] copy to
                        // whatever row was added last, which is the previous group's or the name's
                        // row if this effect produced no lines.
                        if (item.bonus.tooltipBonuses != null)
                        {
                            RectTransform gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                            gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                            gradSprite.GetComponent<Image>().sprite = icon[9];
                            gradSprite.localScale = new Vector3(1f, 1f, 1f);
                            gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                            gradSprite.GetComponent<Image>().color = Color.white;
                        }
                    }
                }
                else
                {
                    // Hover view shows the bonus totals alone; flat values must exceed 0.99 and
                    // percents 0.0099, so every row shown rounds to at least "+1" or "+1%".
                    if (item.bonus.dmg > 0.99f)
                        AddTooltipText(padded: true, sprite: icon[0], text: item.bonus.dmg.ToString("+#;-#;0."), color: good, toEnchant: toEnchant);
                    if (item.bonus.health > 0.99f)
                        AddTooltipText(padded: true, sprite: icon[1], text: item.bonus.health.ToString("+#;-#;0."), color: good, toEnchant: toEnchant);
                    if (item.bonus.attackSpeedPercent > 0.0099f)
                        AddTooltipText(padded: true, sprite: icon[2], text: (item.bonus.attackSpeedPercent * 100f).ToString("+#;-#;0.") + "%", color: good, toEnchant: toEnchant);
                    if (item.bonus.critPercent > 0.0099f)
                        AddTooltipText(padded: true, sprite: icon[8], text: (item.bonus.critPercent * 100f).ToString("+#;-#;0.") + "%", color: good, toEnchant: toEnchant);
                    if (item.bonus.stamina > 0.99f)
                        AddTooltipText(padded: true, sprite: icon[3], text: item.bonus.stamina.ToString("+#;-#;0."), color: good, toEnchant: toEnchant);
                    if (item.bonus.movespeedPercent > 0.0099f)
                        AddTooltipText(padded: true, sprite: icon[5], text: (item.bonus.movespeedPercent * 100f).ToString("+#;-#;0.") + "%", color: good, toEnchant: toEnchant);
                    if (item.bonus.numberOfProjectiles > 0)
                        AddTooltipText(padded: true, sprite: icon[6], text: item.bonus.numberOfProjectiles.ToString(), color: good, toEnchant: toEnchant);
                    if (item.bonus.pierceCount > 0)
                        AddTooltipText(padded: true, sprite: icon[7], text: item.bonus.pierceCount.ToString(), color: good, toEnchant: toEnchant);
                    if (item.bonus.emitShockWave == true)
                        AddTooltipText(padded: true, sprite: null, text: languageManager.GetTextValue("rada_triecienvilni"), color: good, toEnchant: toEnchant);
                    if (item.bonus.shockWavePercent > 0.0099f)
                        AddTooltipText(padded: true, sprite: null, text: (languageManager.GetTextValue("triecienvilna_izmers") + (item.bonus.shockWavePercent * 100f).ToString("+#;-#;0.") + "%"), 
                            color: good, toEnchant: toEnchant);

                    // Matching loss rows with the negative thresholds, drawn in the bad color.
                    if (item.bonus.dmg < -0.99f)
                        AddTooltipText(padded: true, sprite: icon[0], text: item.bonus.dmg.ToString("+#;-#;0."), color: bad, toEnchant: toEnchant);
                    if (item.bonus.health < -0.99f)
                        AddTooltipText(padded: true, sprite: icon[1], text: item.bonus.health.ToString("+#;-#;0."), color: bad, toEnchant: toEnchant);
                    if (item.bonus.attackSpeedPercent < -0.0099f)
                        AddTooltipText(padded: true, sprite: icon[2], text: (item.bonus.attackSpeedPercent * 100f).ToString("+#;-#;0.") + "%", color: bad, toEnchant: toEnchant);
                    if (item.bonus.critPercent < -0.0099f)
                        AddTooltipText(padded: true, sprite: icon[8], text: (item.bonus.critPercent * 100f).ToString("+#;-#;0.") + "%", color: bad, toEnchant: toEnchant);
                    if (item.bonus.stamina < -0.99f)
                        AddTooltipText(padded: true, sprite: icon[3], text: item.bonus.stamina.ToString("+#;-#;0."), color: bad, toEnchant: toEnchant);
                    if (item.bonus.movespeedPercent < -0.0099f)
                        AddTooltipText(padded: true, sprite: icon[5], text: (item.bonus.movespeedPercent * 100f).ToString("+#;-#;0.") + "%", color: bad, toEnchant: toEnchant);
                    if (item.bonus.numberOfProjectiles < 0)
                        AddTooltipText(padded: true, sprite: icon[6], text: item.bonus.numberOfProjectiles.ToString(), color: bad, toEnchant: toEnchant);
                    if (item.bonus.pierceCount < 0)
                        AddTooltipText(padded: true, sprite: icon[7], text: item.bonus.pierceCount.ToString(), color: bad, toEnchant: toEnchant);
                    if (item.bonus.shockWavePercent < -0.0099f)
                        AddTooltipText(padded: true, sprite: null, text: (languageManager.GetTextValue("triecienvilna_izmers") + (item.bonus.shockWavePercent * 100f).ToString("+#;-#;0.") + "%"), 
                            color: bad, toEnchant: toEnchant);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the stats form from current player values: old rows are destroyed first, then one
    /// row is added per stat that passes its condition.
    /// </summary>
    public void DrawStatsText()
    {
        for (int i = 0; i < statsText.Count; i++)
        {
            Destroy(statsText[i].gameObject);
        }
        statsText = new List<RectTransform>();

        // Health and stamina rows are always present; each row carries its stat id so clicking it
        // can show the matching explanation.
        AddStatsText(true, icon[1], stats.currentMaxHealth.ToString("0."), normal, (int)Stat.health);
        AddStatsText(true, icon[3], stats.currentMaxStamina.ToString("0."), normal, (int)Stat.stamina);
        // Damage and attack speed need a positive attack time; the speed row divides by it, so 0.4
        // shows "2.50".
        if (stats.currentAttackTime > 0f)
            AddStatsText(true, icon[0], stats.currentDamage.ToString("0."), normal, (int)Stat.damage);
        if (stats.currentAttackTime > 0f)
            AddStatsText(true, icon[2], (1 / stats.currentAttackTime).ToString("0.00"), normal, (int)Stat.attackSpeed);
        // Crit row appears for any chance other than exactly 0.1, the base that the crit
        // explanation lists as 10%.
        if (stats.currentCritChance > 0.1f || stats.currentCritChance < 0.1f)
            AddStatsText(true, icon[8], (stats.currentCritChance * 100f).ToString("0.") + "%", normal, (int)Stat.critPercent);
        // Movement speed appears only when it differs from the base, with up to two decimals.
        if (!Mathf.Approximately(stats.currentMovementSpeed, stats.baseMovementSpeed))
            AddStatsText(true, icon[5], stats.currentMovementSpeed.ToString("0.##"), normal, (int)Stat.moveSpeed);
        // Projectiles appear only above 1, pierce above 0.
        if (stats.numberOfProjectiles > 1)
            AddStatsText(true, icon[6], stats.numberOfProjectiles.ToString(), normal, (int)Stat.numOfProjectiles);
        if (stats.pierceCount > 0)
            AddStatsText(true, icon[7], stats.pierceCount.ToString(), normal, (int)Stat.pierceCount);
    }

    /// <summary>
    /// Same row building as AddTooltipText but under statsForm, and the row becomes clickable: a
    /// StatsDrag holding the stat id is attached and the template's Button is switched on.
    /// </summary>
    public void AddStatsText(bool padded, Sprite sprite, string text, Color color, int stat)
    {
        RectTransform newTooltipText = Instantiate(emptyLine);
        newTooltipText.SetParent(statsForm);
        newTooltipText.localScale = new Vector3(1f, 1f, 1f);
        newTooltipText.localPosition = new Vector3(0f, 0f, 0f);
        if (padded)
            newTooltipText.GetComponent<HorizontalLayoutGroup>().padding.left = 50;

        newTooltipText.FindChild("Text").GetComponent<Text>().text = text;
        newTooltipText.FindChild("Text").GetComponent<Text>().color = color;

        newTooltipText.FindChild("Icon").GetComponent<Image>().color = color;
        newTooltipText.FindChild("Icon").GetComponent<Image>().sprite = sprite;

        newTooltipText.gameObject.AddComponent<StatsDrag>();
        newTooltipText.GetComponent<StatsDrag>().stat = stat;

        newTooltipText.GetComponent<Button>().enabled = true;

        statsText.Add(newTooltipText);
    }

    public void UpdateCash()
    {
        // "n0" adds group separators and no decimals, so 12345 shows as "12,345" under an English
        // culture.
        cashText.text = stats.cash.ToString("n0");
        // Both the text and the icon play their "bounce" trigger on every update, even when the
        // amount is unchanged.
        cashText.gameObject.GetComponent<Animator>().SetTrigger("bounce");
        cashStackAnimator.SetTrigger("bounce");
    }

    /// <summary>
    /// Builds the explanation for one player stat: a large caps header with two copies of its icon,
    /// the total, base and extra values, and localized description lines. An id with no case adds
    /// nothing.
    /// </summary>
    public void PrintTooltip(int stat, bool toEnchant)
    {
        List<RectTransform> currenTooltipText;
        if (toEnchant)
            currenTooltipText = enchantText;
        else
            currenTooltipText = tooltipText;

        RectTransform gradSprite;

        // Header color for every case; the value lines use normal.
        Color partColor = good;

        switch (stat)
        {
            case (int)Stat.health:

                AddTooltipText(padded: false, sprite: icon[1], text: languageManager.GetTextValue("veseliba"), color: partColor, toEnchant: toEnchant);

                // Second copy of the header's icon with the same sprite, reset to fit and tinted
                // like the header.
                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                // Header text is enlarged to size 96 in the caps font.
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                // Total max health, then after a blank line the base and the extra, where extra is
                // total minus base: 150 total over 100 base shows 50.
                AddTooltipText(padded: false, sprite: null, text: (languageManager.GetTextValue("pilna_veseliba") + stats.currentMaxHealth.ToString("0.")), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: (languageManager.GetTextValue("veseliba_plikam") + stats.baseMaxHealth.ToString("0.")), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: (languageManager.GetTextValue("papildus_veseliba") + (stats.currentMaxHealth - stats.baseMaxHealth).ToString("0.")), 
                    color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("veseliba_nosaka"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;

            case (int)Stat.damage:

                AddTooltipText(padded: false, sprite: icon[0], text: languageManager.GetTextValue("speks"), color: partColor, toEnchant: toEnchant);

                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("kopejais_speks") + stats.currentDamage.ToString("0."), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                // Weapon damage is read from equipment slot 0, item plus bonus; the extra line is
                // total damage minus that, so 40 total with a 25 weapon shows 15.
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("ieroca_speks") + (inventoryHandler.equipPanels[0].itemInSlot.dmg + inventoryHandler.equipPanels[0].itemInSlot.bonus.dmg).ToString("0."), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("papildus_speks") + (stats.currentDamage - (inventoryHandler.equipPanels[0].itemInSlot.dmg + inventoryHandler.equipPanels[0].itemInSlot.bonus.dmg)).ToString("0."), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("speks_nosaka"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;

            case (int)Stat.attackSpeed:

                AddTooltipText(padded: false, sprite: icon[2], text: languageManager.GetTextValue("uzbrukuma_atrums"), color: partColor, toEnchant: toEnchant);

                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                // Total speed is 1 over the current attack time, so 0.4 shows "2.50".
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("pilns_atrums") + (1 / stats.currentAttackTime).ToString("0.00"), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                // Base speed comes from the base attack time: 0.5 shows "2.00".
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("ieroca_atrums") + (1 / stats.baseAttackTime).ToString("0.00"), color: normal, toEnchant: toEnchant);
                // Extra percent is (base minus current) over current: (0.5 - 0.4) / 0.4 gives
                // "25%".
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("papildus_atrums") + (((stats.baseAttackTime - stats.currentAttackTime) / stats.currentAttackTime) * 100).ToString("0.") + "%", color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("uzbrukuma_atrumu_mera"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;

            case (int)Stat.moveSpeed:

                AddTooltipText(padded: false, sprite: icon[5], text: languageManager.GetTextValue("skriesanas_atrums"), color: partColor, toEnchant: toEnchant);

                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("pilns_atrums_skrienot") + stats.currentMovementSpeed.ToString("0.00"), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("atrums_skrienot_plikam") + stats.baseMovementSpeed.ToString("0.00"), color: normal, toEnchant: toEnchant);
                // Extra percent is relative to the base speed: 6 against a base of 5 gives "20%".
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("papildus_skriesanas_atrums") + (((stats.currentMovementSpeed - stats.baseMovementSpeed) / stats.baseMovementSpeed) * 100f).ToString("0.") + "%", 
                    color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("skriesanas_atrumu_mera"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;

            case (int)Stat.stamina:

                AddTooltipText(padded: false, sprite: icon[3], text: languageManager.GetTextValue("energija"), color: partColor, toEnchant: toEnchant);

                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                // Same total, base and extra layout as health, using the stamina fields, followed
                // by three italic description lines.
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("pilna_energija") + stats.currentMaxStamina.ToString("0."), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("energija_plikam") + stats.basemaxStamina.ToString("0."), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("papildus_energija") + (stats.currentMaxStamina - stats.basemaxStamina).ToString("0."), 
                    color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("energija_lauj"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("energija_maksa"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("energija_uzbrukums"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;

            case (int)Stat.numOfProjectiles:

                AddTooltipText(padded: false, sprite: icon[6], text: languageManager.GetTextValue("bultu_skaits"), color: partColor, toEnchant: toEnchant);

                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                // Projectile and pierce explanations only show the current count and one
                // description line.
                AddTooltipText(padded: false, sprite: null, text: (languageManager.GetTextValue("bultu_skaits_saujot") + stats.numberOfProjectiles.ToString()), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("bultu_skaits_parada"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;

            case (int)Stat.pierceCount:

                AddTooltipText(padded: false, sprite: icon[7], text: languageManager.GetTextValue("plesejbultas"), color: partColor, toEnchant: toEnchant);

                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                AddTooltipText(padded: false, sprite: null, text: (languageManager.GetTextValue("caururbsanu_skaits") + stats.pierceCount.ToString()), color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("plesejbultas_parada"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;

            case (int)Stat.critPercent:

                AddTooltipText(padded: false, sprite: icon[8], text: languageManager.GetTextValue("kritisks_uzbrukums"), color: partColor, toEnchant: toEnchant);

                gradSprite = (RectTransform)Instantiate(currenTooltipText[currenTooltipText.Count - 1].FindChild("Icon"));
                gradSprite.SetParent(currenTooltipText[currenTooltipText.Count - 1]);
                gradSprite.localScale = new Vector3(1f, 1f, 1f);
                gradSprite.localPosition = new Vector3(0f, 0f, 0f);
                gradSprite.GetComponent<Image>().color = partColor;

                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().fontSize = 96;
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = capsFont;
                // Crit chance is a fraction shown as a percent; the base is the fixed text "10%"
                // and the extra subtracts 10 points, so 0.25 shows 25% and 15%.
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("kritisks_iespeja") + (stats.currentCritChance * 100f).ToString("0.") + "%", color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("kritisks_plikam") + "10%", color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("kritisks_papildus") + ((stats.currentCritChance * 100f) - 10f).ToString("0.") + "%", color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: string.Empty, color: normal, toEnchant: toEnchant);
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("kritisks_dubultu"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;
                AddTooltipText(padded: false, sprite: null, text: languageManager.GetTextValue("kritisks_cetrkarsu"), color: normal, toEnchant: toEnchant);
                currenTooltipText[currenTooltipText.Count - 1].FindChild("Text").GetComponent<Text>().font = italicsFont;

                break;
        }
    }

    /// <summary>
    /// Converts a world position to canvas coordinates through the player camera: x is scaled to
    /// the canvas width, y to a fixed height of 2160.
    /// </summary>
    public Vector3 UICoordFromWorldCoord(Vector3 worldPos)
    {
        tempPos = playerCamera.WorldToScreenPoint(worldPos);
        // A screen point (960, 540) on a 1920 x 1080 screen with a 3840-wide canvas gives x 1920
        // and y 1080.
        xkoef = mainCanvas.sizeDelta.x * (tempPos.x / Screen.width);
        ykoef = 2160f * (tempPos.y / Screen.height);

        return new Vector3(xkoef, ykoef, 0f);
    }

    /// <summary>
    /// Writes the enemy kill count; call it whenever the count changes.
    /// </summary>
    public void UpdateEnemiesSlain()
    {
        enemiesSlainText.text = stats.enemiesSlain.ToString();
    }

    /// <summary>
    /// Reapplies localized text to the pause, anvil, level-up, ending, options, thank-you and
    /// tutorial screens; GameObject.Find only sees active objects, so each named object must be
    /// active when this runs or the call throws.
    /// </summary>
    public void RedrawLanguageText()
    {
        //PAUSE MENU
        GameObject.Find("Aizvert").transform.FindChild("Text").GetComponent<Text>().text = languageManager.GetTextValue("aizvert_speli");
        GameObject.Find("Turpinat").transform.FindChild("Text").GetComponent<Text>().text = languageManager.GetTextValue("turpinat");
        GameObject.Find("Restart").transform.FindChild("Text").GetComponent<Text>().text = languageManager.GetTextValue("atdzimt");
        GameObject.Find("InvincToggle").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("nemirstiba");
        GameObject.Find("exhaustToggle").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("nenogurdinamiba");
        GameObject.Find("shakeToggle").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("ekrana_tricesana");
        GameObject.Find("followToggle").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("kamera_seko_kursoram");
        GameObject.Find("Nauda++").transform.FindChild("Text").GetComponent<Text>().text = languageManager.GetTextValue("dzungurs++");
        GameObject.Find("RumpisText").GetComponent<Text>().text = languageManager.GetTextValue("rumpis");
        GameObject.Find("SomaText").GetComponent<Text>().text = languageManager.GetTextValue("soma");
        GameObject.Find("StatsText").GetComponent<Text>().text = languageManager.GetTextValue("raditaji");

        //ANVIL
        GameObject.Find("AnvilCaption").GetComponent<Text>().text = languageManager.GetTextValue("lakta");
        GameObject.Find("LaktaHelpText").GetComponent<Text>().text = languageManager.GetTextValue("lakta_apraksts");
        GameObject.Find("LaktaHelpText2").GetComponent<Text>().text = languageManager.GetTextValue("lakta_apraksts_2");

        //LVL UP
        GameObject.Find("levelUpCaption1").GetComponent<Text>().text = languageManager.GetTextValue("jauns_limenis");
        GameObject.Find("levelUpCaption2").GetComponent<Text>().text = languageManager.GetTextValue("izvelies");
        // The unspent-points caption has the current count appended, so it needs rerunning to
        // refresh that number.
        GameObject.Find("levelUpCaption3").GetComponent<Text>().text = languageManager.GetTextValue("atlikusi_punkti") + stats.unspentLevel.ToString();
        // The stat buttons reuse the health and stamina keys with a "+10 " prefix.
        GameObject.Find("10HPButton").transform.FindChild("Text").GetComponent<Text>().text = "+10 " + languageManager.GetTextValue("veseliba");
        GameObject.Find("10STAMButton").transform.FindChild("Text").GetComponent<Text>().text = "+10 " + languageManager.GetTextValue("energija");

        //ENDING
        GameObject.Find("enemiesSlain").GetComponent<Text>().text = languageManager.GetTextValue("laundari_noslakteti");
        GameObject.Find("bringItButton").transform.FindChild("Text").GetComponent<Text>().text = languageManager.GetTextValue("panaciet");

        //OPTIONS MENU
        GameObject.Find("spawnToggle").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("spawnot_pretiniekus");
        GameObject.Find("sfxSlider").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("sfx_skalums");
        GameObject.Find("musicSlider").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("music_skalums");

        //THANK YOU ADVERT SCREEN
        GameObject.Find("Canvas").transform.FindChild("ThankYouCloseButton").FindChild("ty_close_caption").gameObject.GetComponent<Text>().text = languageManager.GetTextValue("aizvert_pamacibu");
        // These thank-you elements are reached through Canvas with Transform.Find, which also
        // returns inactive children, so this screen may be hidden when text is applied.
        GameObject.Find("Canvas").transform.FindChild("ThankYouText").gameObject.GetComponent<Text>().text = languageManager.GetTextValue("paldies_1");
        GameObject.Find("Canvas").transform.FindChild("ThankYouText").FindChild("sub").gameObject.GetComponent<Text>().text = languageManager.GetTextValue("paldies_2");
        GameObject.Find("GreenLight").transform.FindChild("Label").GetComponent<Text>().text = languageManager.GetTextValue("greenlight");

        //TUTORIAL
        GameObject.Find("tut_inv_caption").GetComponent<Text>().text = languageManager.GetTextValue("soma_tut");
        // Tutorial captions are found by name like the rest, so the tutorial objects must be
        // active at this point.
        GameObject.Find("tut_move_caption").GetComponent<Text>().text = languageManager.GetTextValue("skriet_tut");
        GameObject.Find("tut_swap_caption").GetComponent<Text>().text = languageManager.GetTextValue("apmainit_tut");
        GameObject.Find("tut_map_caption").GetComponent<Text>().text = languageManager.GetTextValue("karte_tut");
        GameObject.Find("tut_roll_caption").GetComponent<Text>().text = languageManager.GetTextValue("kulenis_tut");
        GameObject.Find("tut_pause_caption").GetComponent<Text>().text = languageManager.GetTextValue("pauze_tut");
        GameObject.Find("tut_help_caption").GetComponent<Text>().text = languageManager.GetTextValue("palidziba_tut");
        GameObject.Find("tut_aim_caption").GetComponent<Text>().text = languageManager.GetTextValue("temet_tut");
        GameObject.Find("tut_fire_caption").GetComponent<Text>().text = languageManager.GetTextValue("uzbrukt_tut");
        GameObject.Find("tut_powerfire_caption").GetComponent<Text>().text = languageManager.GetTextValue("spec_uzbrukt_tut");
        GameObject.Find("tut_close_caption").GetComponent<Text>().text = languageManager.GetTextValue("aizvert_pamacibu");
    }

}
