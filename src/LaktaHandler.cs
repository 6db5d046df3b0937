/*
 * Replaces the bonus on the item in the lakta panel in exchange for cash. Awake builds a fixed
 * table of bonus kinds, each flagged for the item categories it fits. The four public Enchant_xN
 * calls pass a tier that sets both the price and the number of bonuses rolled. Enchant checks the
 * item, the shop state and the cash, charges the price, may play a sound, filters the table by the
 * item's type, rolls the bonuses, and then refreshes the tooltip.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaktaHandler : MonoBehaviour 
{
	private Stats stats;
	private InventoryHandler inventoryHandler;
	private UIHandler uiHandler;
	/// <summary>
	/// Accumulated in Update and used to limit the enchant sound to one per 1.7 seconds.
	/// </summary>
	private float timeSinceLastSound;
	public string[] nameList;
	/// <summary>
	/// 20 entries in all. Each positive kind is added twice and each negative kind once, so
	/// positive picks are doubled. COU has no negative entry.
	/// </summary>
	private List<BonusMeta> enchantList;
	
	// Use this for initialization
	void Awake () 
	{
		stats = GameObject.Find("player").GetComponent<Stats>();
		inventoryHandler = GameObject.Find("InventoryHandler").GetComponent<InventoryHandler>();
		uiHandler = GameObject.Find("UIHandler").GetComponent<UIHandler>();
		
		enchantList = new List<BonusMeta>();
		//hp
		enchantList.Add(new BonusMeta(new Bonus("HP", 0, 0f, 0f, 20f, string.Empty), false, false, true));
		//damage 
		enchantList.Add(new BonusMeta(new Bonus("DAM", 0, 2f, 0f, 0f, string.Empty), true, true, true));
		//attackspeed
		enchantList.Add(new BonusMeta(new Bonus("ASP", 0, 0f, 0.1f, 0f, string.Empty), true, true, true));
		//stamina
		enchantList.Add(new BonusMeta(new Bonus("STA", 0, 0f, 0f, 0f, string.Empty), false, false, true));
		// Values the Bonus constructor does not take are set afterwards on the bonus of the entry
		// just added.
		enchantList[enchantList.Count - 1].bonus.stamina = 20.0f;
		//extra pierce (arrow, fast sword)
		enchantList.Add(new BonusMeta(new Bonus("PRC", 0, 0f, 0f, 0f, string.Empty), true, false, false));
		enchantList[enchantList.Count - 1].bonus.pierceCount = 1;
		//extra count (bow)
		enchantList.Add(new BonusMeta(new Bonus("COU", 0, 0f, 0f, 0f, string.Empty), true, false, false));
		enchantList[enchantList.Count - 1].bonus.numberOfProjectiles = 1;
		//crit
		enchantList.Add(new BonusMeta(new Bonus("CRT", 0, 0f, 0f, 0f, string.Empty), true, true, true));
		enchantList[enchantList.Count - 1].bonus.critPercent = 0.05f;
		
		//Second cycle so positive bonuses outweigh negative ones
		
		//hp
		enchantList.Add(new BonusMeta(new Bonus("HP", 0, 0f, 0f, 20f, string.Empty), false, false, true));
		//damage 
		enchantList.Add(new BonusMeta(new Bonus("DAM", 0, 2f, 0f, 0f, string.Empty), true, true, true));
		//attackspeed
		enchantList.Add(new BonusMeta(new Bonus("ASP", 0, 0f, 0.1f, 0f, string.Empty), true, true, true));
		//stamina
		enchantList.Add(new BonusMeta(new Bonus("STA", 0, 0f, 0f, 0f, string.Empty), false, false, true));
		enchantList[enchantList.Count - 1].bonus.stamina = 20.0f;
		//extra pierce (arrow, fast sword)
		enchantList.Add(new BonusMeta(new Bonus("PRC", 0, 0f, 0f, 0f, string.Empty), true, false, false));
		enchantList[enchantList.Count - 1].bonus.pierceCount = 1;
		//extra count (bow)
		enchantList.Add(new BonusMeta(new Bonus("COU", 0, 0f, 0f, 0f, string.Empty), true, false, false));
		enchantList[enchantList.Count - 1].bonus.numberOfProjectiles = 1;
		//crit
		enchantList.Add(new BonusMeta(new Bonus("CRT", 0, 0f, 0f, 0f, string.Empty), true, true, true));
		enchantList[enchantList.Count - 1].bonus.critPercent = 0.05f;
		
		//Third cycle for negative numbers
		
		//hp
		enchantList.Add(new BonusMeta(new Bonus("HP-", 0, 0f, 0f, -20f, string.Empty), false, false, true));
		//damage 
		enchantList.Add(new BonusMeta(new Bonus("DAM-", 0, -2f, 0f, 0f, string.Empty), true, true, true));
		//attackspeed
		enchantList.Add(new BonusMeta(new Bonus("ASP-", 0, 0f, -0.1f, 0f, string.Empty), true, true, true));
		//stamina
		enchantList.Add(new BonusMeta(new Bonus("STA-", 0, 0f, 0f, 0f, string.Empty), false, false, true));
		enchantList[enchantList.Count - 1].bonus.stamina = -20.0f;
		//extra pierce (arrow, fast sword)
		enchantList.Add(new BonusMeta(new Bonus("PRC-", 0, 0f, 0f, 0f, string.Empty), true, false, false));
		enchantList[enchantList.Count - 1].bonus.pierceCount = -1;
		//crit
		enchantList.Add(new BonusMeta(new Bonus("CRT-", 0, 0f, 0f, 0f, string.Empty), true, true, true));
		enchantList[enchantList.Count - 1].bonus.critPercent = -0.05f;
		
	}
	
	void Update () 
	{
		timeSinceLastSound += Time.deltaTime;
	}
	
	/// <summary>
	/// True when the lakta panel holds a non-empty item.
	/// </summary>
	private bool SlotContainsItem()
	{
		if(inventoryHandler.laktaPanel.itemInSlot.type != 0)
		{
			return true;
		}
		return false;
	}
	
	public void Enchant_x1()
	{
		Enchant(1);
	}
	
	public void Enchant_x2()
	{
		Enchant(2);
	}
	
	public void Enchant_x3()
	{
		Enchant(3);
	}
	
	public void Enchant_x4()
	{
		Enchant(4);
	}
	
	void PlayEmpty()
	{
		AudioHandler.instance.PlaySound(AudioHandler.instance.empty, GameObject.Find("Main Camera").transform, GameObject.Find("Main Camera").transform.position + Vector3.forward, 1.0f);
	}
	
	private void Enchant(int paymentTier)
	{
		// The empty-slot check comes before the shop check. Outside the shop an empty slot still
		// plays the empty sound, while a filled slot returns silently.
		if(!SlotContainsItem())
		{
			PlayEmpty();
			return;
		}
		
		if(!stats.inShop)
		{
			return;
		}
		
		// The price is "1" followed by paymentTier zeros: tier 1 costs 10, tier 2 costs 100, tier
		// 4 costs 10000.
		string cashNeeded = "1";
		for(int i=0; i<paymentTier; i++)
		{
			cashNeeded += "0";
		}
		
		// With too little cash, the display is refreshed and nothing is charged.
		if(stats.cash < int.Parse(cashNeeded))
		{
			uiHandler.UpdateCash();
			PlayEmpty();
			return;
		}
		
		stats.cash -= int.Parse(cashNeeded);
		uiHandler.UpdateCash();
		
		if(timeSinceLastSound > 1.7f)
		{
			AudioHandler.instance.PlaySound(AudioHandler.instance.lakta[Random.Range(0, AudioHandler.instance.lakta.Length)], GameObject.Find("Main Camera").transform, GameObject.Find("Main Camera").transform.position + Vector3.forward, 1.0f);
			timeSinceLastSound = 0f;
		}
		
		List<Bonus> bonusList = new List<Bonus>();
		// An entry can be added once for each flag that matches: type 1 checks onBows, type 2
		// checks onSwords, and any type of 10 or more checks onArmor.
		foreach(BonusMeta metaBonus in enchantList)
		{
			if(metaBonus.onBows && inventoryHandler.laktaPanel.itemInSlot.type == 1)
			{
				bonusList.Add(metaBonus.bonus);
			}
			if(metaBonus.onSwords && inventoryHandler.laktaPanel.itemInSlot.type == 2)
			{
				bonusList.Add(metaBonus.bonus);
			}
			if(metaBonus.onArmor && inventoryHandler.laktaPanel.itemInSlot.type >= 10)
			{
				bonusList.Add(metaBonus.bonus);
			}
		}
		// The new bonus replaces the item's old one entirely.
		Bonus newBonus = new Bonus();
		newBonus.tier = paymentTier;
		newBonus.name = nameList[Random.Range(0, nameList.Length)];
		newBonus.tooltipBonuses = new List<Bonus>();
		for(int i=0; i < paymentTier; i++)
		{
			// Each roll picks a random eligible entry, so the same kind may repeat. The factor
			// passed with it is between 0.5 and 1.5 times the roll number; for example, the third
			// roll at tier 3 gets 1.5 to 4.5. Each roll is kept for the tooltip and also added
			// into the combined bonus.
			newBonus.tooltipBonuses.Add(new Bonus(bonusList[Random.Range(0, bonusList.Count)], (Random.Range(0.5f, 1.5f) * (i+1))));
			newBonus.Add(newBonus.tooltipBonuses[newBonus.tooltipBonuses.Count - 1]);
		}
		inventoryHandler.laktaPanel.itemInSlot.bonus = newBonus;
		uiHandler.ClearEnchantText();
		uiHandler.PrintTooltip(inventoryHandler.laktaPanel.itemInSlot, true);
	}
}
