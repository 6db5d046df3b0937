/*
 * Holds the player's numeric stats and UI state flags. RecalculateStats rebuilds the derived
 * combat and movement values from the equipped items, RecalculateXP derives the level from total
 * XP, and RecalculateSlows reapplies movementSlowPercent alone. Awake must run before any of
 * these, since they use the handlers it looks up.
 */
using UnityEngine;

public class Stats : MonoBehaviour {

	private InventoryHandler inventoryHandler;
	private UIHandler uiHandler;

	public int backpackSize = 8;
	public float maxMovementSpeed;
	public float baseMovementSpeed = 5;
	public float currentMovementSpeed;
	public float movementSlowPercent;
	public float currentMaxStamina;
	public float basemaxStamina = 70;
	public float currentStamina;
	public float powerChargeTimer;
	public float powerChargeTime = 0.75f;
	public bool chargingPowerAttack;
	public float powerAttackCooldownTimer;
	public float powerAttackCooldownTime = 0.6f;
	public float currentDamage;
	public float baseAttackTime = 0.5f;
	public float currentAttackTime;
	public float currentDefaultAttackTime;
	public float currentCritChance = 0.1f;
	public float currentMaxHealth;
	public float currentHealth;
	public float baseMaxHealth = 40;
	public float charTotalXP = 0;
	public float charXP = 0;
	public float requiredXP;
	public int charLevel = 1;
	public bool hasLeveledUp;
	public int unspentLevel;
	public bool shockwaveActive;
	public bool shockwaveDefaultActive;
	public float shockwaveModifier;
	public float shockwaveDefaultModifier;
	public int pierceCount;
	public int pierceDefaultCount;
	public int numberOfProjectiles;
	public float projectileSize;
	public float projectileVelocityModifier;
	public Color trailColor;
	public long cash;
	public int enemiesSlain;

	public bool inputDisabled;
	public bool paused;
	public bool inventoryOpened;
	public bool draggingItem;
	public bool mapOpened;
	public bool inShop;
	public bool attackDisabled;
	public bool isDead;
	public float currentDashCost;
	public float dashDuration = 0.35f;
	public float timeSinceDash = 10;
	public float timeSinceDashEnd = 10;
	public float baseDashCost = 20;

	public bool underAttack;
	public bool underAtackInTheLastSecond;
	public float timeSinceUnderAttack = 10;

	void Awake(){
		inventoryHandler = GameObject.Find ("InventoryHandler").GetComponent<InventoryHandler> ();
		uiHandler = GameObject.Find ("UIHandler").GetComponent<UIHandler> ();
	}

	// takes care of player stat changes with items etc
	public void RecalculateStats(){

		// Every derived value restarts from its base here, so repeated calls do not stack item
		// bonuses.
		shockwaveActive = false;
		shockwaveModifier = 1;
		pierceCount = 0;
		numberOfProjectiles = 1;
		baseAttackTime = inventoryHandler.equipPanels [0].itemInSlot.attackTime;
		maxMovementSpeed = baseMovementSpeed;
		currentMaxStamina = basemaxStamina;
		currentDamage = 0;
		currentAttackTime = baseAttackTime;
		currentCritChance = 0.1f;
		currentMaxHealth = baseMaxHealth;

		float movespeedPercentBonus = 0;
		float attackSpeedPercentBonus = 0;
		float shockWavePercentBonus = 0;
		float projectileSizeFactor = 0;

		for (int i = 0; i < inventoryHandler.equipPanels.Length; i++) { // loop trough equipPanels  
			// Panel 1 is skipped, and an item type of 0 marks an empty panel.
			if (i != 1) {

				if ((inventoryHandler.equipPanels [i].itemInSlot.type != 0)) { // if there is an item

					if(inventoryHandler.equipPanels [i].itemInSlot.emitShockWave || inventoryHandler.equipPanels [i].itemInSlot.bonus.emitShockWave){
						shockwaveActive = true;
					}
					shockWavePercentBonus += inventoryHandler.equipPanels [i].itemInSlot.shockWavePercent + inventoryHandler.equipPanels [i].itemInSlot.bonus.shockWavePercent;
					pierceCount += inventoryHandler.equipPanels [i].itemInSlot.pierceCount + inventoryHandler.equipPanels [i].itemInSlot.bonus.pierceCount;
					numberOfProjectiles += inventoryHandler.equipPanels [i].itemInSlot.numberOfProjectiles + inventoryHandler.equipPanels [i].itemInSlot.bonus.numberOfProjectiles;

					projectileSizeFactor += inventoryHandler.equipPanels [i].itemInSlot.projectileSizePercent + inventoryHandler.equipPanels [i].itemInSlot.bonus.projectileSizePercent;
					currentCritChance+= inventoryHandler.equipPanels [i].itemInSlot.critPercent + inventoryHandler.equipPanels [i].itemInSlot.bonus.critPercent;
					movespeedPercentBonus += inventoryHandler.equipPanels [i].itemInSlot.movespeedPercent + inventoryHandler.equipPanels [i].itemInSlot.bonus.movespeedPercent;
					currentMaxStamina += inventoryHandler.equipPanels [i].itemInSlot.stamina + inventoryHandler.equipPanels [i].itemInSlot.bonus.stamina;
					// Type 10 and above add their attack speed percent to one pool applied at the
					// end; other items divide baseAttackTime at once. Example: 0.5 with an item at
					// 0.25 gives 0.4; a ring and amulet totalling 0.5 then give 0.4 / 1.5 ≈ 0.267.
					if(inventoryHandler.equipPanels [i].itemInSlot.type >= 10){ // ring or amulet
						attackSpeedPercentBonus += inventoryHandler.equipPanels [i].itemInSlot.attackSpeedPercent + inventoryHandler.equipPanels [i].itemInSlot.bonus.attackSpeedPercent;
					} else {
						baseAttackTime  = baseAttackTime / (1 + inventoryHandler.equipPanels [i].itemInSlot.attackSpeedPercent + inventoryHandler.equipPanels [i].itemInSlot.bonus.attackSpeedPercent);
					}
					currentDamage += inventoryHandler.equipPanels [i].itemInSlot.dmg + inventoryHandler.equipPanels [i].itemInSlot.bonus.dmg;
					currentMaxHealth += inventoryHandler.equipPanels [i].itemInSlot.health + inventoryHandler.equipPanels [i].itemInSlot.bonus.health;
				}
			}
		}

		// Projectile speed and trail colour come from panel 0 only.
		projectileVelocityModifier = inventoryHandler.equipPanels [0].itemInSlot.projectileVelocityModifier * (1 + inventoryHandler.equipPanels [0].itemInSlot.bonus.projectileVelocityPercent);
		trailColor = inventoryHandler.equipPanels [0].itemInSlot.trailColor;


		// secure the emits
		pierceCount = Mathf.Clamp (pierceCount, 0, 1000);
		pierceDefaultCount = pierceCount;
		currentCritChance = Mathf.Clamp (currentCritChance, 0, 1);
		numberOfProjectiles = Mathf.Clamp (numberOfProjectiles,1,100);
		projectileSize = Mathf.Clamp (1+projectileSizeFactor, 0.1f, Mathf.Infinity);

		shockwaveModifier *= 1 + shockWavePercentBonus;
		// Example: a total shockwave bonus of -0.5 gives 0.5, raised here to the 0.6 floor.
		shockwaveModifier = Mathf.Clamp (shockwaveModifier, 0.6f, Mathf.Infinity);
		shockwaveDefaultModifier = shockwaveModifier;
		
		// Example: a base of 5 with a 0.2 bonus gives 6; a 0.5 slow then makes the current speed
		// 3.
		maxMovementSpeed *= 1 + movespeedPercentBonus;
		currentMovementSpeed = maxMovementSpeed * (1 - movementSlowPercent);
		currentAttackTime = baseAttackTime / (1 + attackSpeedPercentBonus);
		if (currentAttackTime > 1.5f) {
			currentAttackTime = 1.5f;
		}
		currentDefaultAttackTime = currentAttackTime;
		if (currentMaxHealth < 1) {
			currentMaxHealth = 1;
		}
		// Current health and stamina are cut down to any lowered maximum; they are never raised
		// here.
		if (currentHealth > currentMaxHealth) {
			currentHealth = currentMaxHealth;
		}
		if (currentMaxStamina < 0) {
			currentMaxStamina = 0;
		}
		if (currentStamina > currentMaxStamina) {
			currentStamina = currentMaxStamina;
		}
		if (currentDamage < 1) {
			currentDamage = 1;
		}
		uiHandler.DrawStatsText ();

		shockwaveDefaultActive = shockwaveActive;

	}

	// takes care of player leveling and stuff
	public void RecalculateXP(){

		// Level is floor(log base 1.5 of (total + 150) / 100), so level n begins at 100·1.5^n −
		// 150 XP: 0 XP gives level 1, and level 2 starts at 75. Any level change, up or down, is
		// added to unspentLevel.
		int newLevel = (int)Mathf.Log ((charTotalXP + 150) / 100, 1.5f);
		if (newLevel != charLevel) {
			hasLeveledUp = true;
			unspentLevel += (newLevel - charLevel);
			charLevel = newLevel;
		}

		// Both use that same threshold: requiredXP is the gap to the next level (50·1.5^level),
		// charXP is the progress past this one. Example: 100 total XP gives level 2, charXP 25,
		// requiredXP 112.5.
		requiredXP = Mathf.Pow (1.5f, charLevel + 1) * 100 - 150 - (Mathf.Pow (1.5f, charLevel) * 100 - 150);
		charXP = charTotalXP - (Mathf.Pow (1.5f, charLevel) * 100 - 150);

	}

	// updates the cash on the inventory screen
	public void RecalculateCash () {
		uiHandler.UpdateCash();
	}

	// for the goblin traps
	public void RecalculateSlows () {
		// Changes only the current speed, leaving item bonuses in maxMovementSpeed untouched.
		currentMovementSpeed = maxMovementSpeed * (1 - movementSlowPercent);
	}
}
