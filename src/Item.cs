/*
 * Holds the data for one item, used by the panels and by InventoryHandler.Draw. Type 0 marks an
 * empty item. Both constructors set every field. The parameterised one takes the main stats and
 * the models, and leaves the remaining fields at the same neutral values as the default
 * constructor.
 */
using UnityEngine;


public class Item 
{
	/// <summary>
	/// Type codes: 0 empty, below 10 hand items (1 gets bow handling), and 10 to 14 clothing for
	/// equipment slots 2 to 6.
	/// </summary>
	public int type;
	public string name;
	public float dmg;
	public float attackTime;
	public float attackSpeedPercent;
	public float health;
	public float stamina;
	public float movespeedPercent;
	public float critPercent;
	public Transform gameModel;
	public Transform groundModel;
	/// <summary>
	/// When true, DrawClothing hides the matching default body part while this item is worn.
	/// </summary>
	public bool disableDefault;
	public int material;
	public string tooltip;
	public bool emitShockWave;
	public float shockWavePercent;
	public int pierceCount;
	public int numberOfProjectiles;
	public float projectileSizePercent;
	public float projectileVelocityModifier;
	public Color trailColor;
	public Bonus bonus;
	
	public Item()
	{
		type = 0;
		name = string.Empty;
		dmg = 0;
		attackTime = 0;
		attackSpeedPercent = 0;
		health = 0;
		stamina = 0;
		movespeedPercent = 0;
		critPercent = 0;
		gameModel = null;
		groundModel = null;
		disableDefault = false;
		material = 0;
		tooltip = string.Empty;
		emitShockWave = false;
		shockWavePercent = 0f;
		pierceCount = 0;
		numberOfProjectiles = 0;
		projectileSizePercent = 0f;
		// Defaults to 1 while the other modifiers default to 0.
		projectileVelocityModifier = 1f;
		trailColor= new Color(0.45f, 0.6f, 0.4f, 0.4f);
		bonus = new Bonus();
	}
	
	public Item(int type, string name, float dmg, float attackTime, float attackSpeedPercent, float health, Transform gameModel, Transform groundModel, bool disableDefault, int material, string tooltip, Bonus bonus)
	{
		this.type = type;
		this.name = name;
		this.dmg = dmg;
		this.attackTime = attackTime;
		this.attackSpeedPercent = attackSpeedPercent;
		this.health = health;
		this.gameModel = gameModel;
		this.groundModel = groundModel;
		this.disableDefault = disableDefault;
		this.material = material;
		this.tooltip = tooltip;
		this.bonus = bonus;
		stamina = 0;
		movespeedPercent = 0;
		critPercent = 0;
		emitShockWave = false;
		shockWavePercent = 0f;
		pierceCount = 0;
		numberOfProjectiles = 0;
		projectileSizePercent = 0f;
		projectileVelocityModifier = 1f;
		trailColor= new Color(0.45f, 0.6f, 0.4f, 0.4f);
	}
}
