/*
 * Builds and maintains the player's equipment. On wake it finds scene objects, spawns a bare
 * default body, creates seven equipment panels and a backpack's worth of inventory panels, and
 * fills some of them with starting items. Draw reads the item held by one equipment panel and
 * rebuilds the matching 3D model on the player. Weapons go to the hand or chest, while clothing
 * goes through ParentClothing and is bound onto the player's skeleton. Arrow renderers created
 * when a bow is drawn are kept so the shooting and arrow-visibility calls can drive them. Panels
 * and Draw share item type codes: 0 means empty, codes below 10 are hand items, and 10 to 14 are
 * the five clothing slots.
 */
using UnityEngine;

public class InventoryHandler : MonoBehaviour 
{
	Stats stats;
	UIHandler uiHandler;
	
	//gameModels in. Need these for empties
	public Item emptyItem;
	Transform player;
	/// <summary>
	/// Every transform under the player's Armature. ParentClothing matches clothing bones against
	/// these by name.
	/// </summary>
	Transform[] playerArmature;
	Transform hand;
	Transform chest;
	/// <summary>
	/// Bare-body prefabs, read by index: 0 head, 1 torso, 2 hands, 3 legs, 4 feet.
	/// </summary>
	public Transform[] defaultBody;
	/// <summary>
	/// Only receives ParentClothing's bone list while the default body is built. It is nulled
	/// afterwards, so default-body bones are not tracked.
	/// </summary>
	Transform[] tempArmature;
	Transform defaultHeadInstance;
	Transform defaultTorsoInstance;
	Transform defaultLegsInstance;
	Transform defaultHandsInstance;
	Transform defaultFeetInstance;
	
	//gameModels within. Need these for various stuff
	public Transform activeInstanceOfWeapon;
	Transform secondWeaponInstance;	
	Transform headInstance;
	/// <summary>
	/// Each armature array holds the clothing bones that ParentClothing moved under the player
	/// skeleton. DrawClothing destroys them separately because they no longer sit under their
	/// clothing instance.
	/// </summary>
	Transform[] headArmatureInstance;
	Transform torsoInstance;
	Transform[] torsoArmatureInstance;
	Transform legsInstance;
	Transform[] legsArmatureInstance;
	Transform handsInstance;
	Transform[] handsArmatureInstance;
	Transform feetInstance;
	Transform[] feetArmatureInstance;
	
	Animation bowAnimation;
	/// <summary>
	/// One renderer per arrow clone on the bow currently in slot 0.
	/// </summary>
	MeshRenderer[] arrowRenderer;
	
	ItemList itemList;
		
	public RectTransform itemPanel;
	RectTransform charScreenRenderer;
	public DragScript[] inventoryPanels;
	/// <summary>
	/// Equipment indices: 0 main hand, 1 off hand, 2 head, 3 torso, 4 hands, 5 legs, 6 feet,
	/// matching the checks in Draw.
	/// </summary>
	public DragScript[] equipPanels;
	public DragScript laktaPanel;

	void Awake()
	{
		player = GameObject.Find("player").transform;
		uiHandler = GameObject.Find("UIHandler").GetComponent<UIHandler>();
		playerArmature = player.FindChild("Armature").GetComponentsInChildren<Transform>();
		hand = player.FindChild("Armature/Pelvis/Stomach/Chest/Shoulder_L/UpperArm_L/LowerArm_L/Hand_L").transform;
		chest = player.FindChild("Armature/Pelvis/Stomach/Chest").transform;
		charScreenRenderer = GameObject.Find("CharacterScreen").GetComponent<RectTransform>();
		laktaPanel = GameObject.Find("LaktaItemPanel").GetComponent<DragScript>();
		stats = player.gameObject.GetComponent<Stats>();
		itemList = transform.FindChild("ItemList").GetComponent<ItemList>();
		// emptyItem must exist before the panel builders run, since each new panel receives it.
		// Every empty panel shares this one instance, so writing to its fields changes all of
		// them.
		emptyItem = new Item();
		// The default body is spawned before any Draw so that DrawClothing has default parts to
		// show or hide.
		InstantiateDefaultBody();
		// The starting items below index into both panel arrays, so both must be built first.
		// inventoryPanels[7] needs stats.backpackSize of at least 8.
		DrawEquipPanels();
		DrawInventoryPanels();
		
		//random items to start on
		equipPanels[1].itemInSlot = new Item(1, "lazdu_loks", 12, 0.7f, 00f, 0, itemList.bows[0], itemList.bowsGround[0], false, 3, "nez_kura_pazobele", new Bonus());
		// These assignments only set panel data. No model appears on the player until Draw runs
		// for the slot.
		equipPanels[0].itemInSlot = new Item(2, "vecteva_zobens", 20, 0.6f, 0, 0, itemList.swords[0], itemList.swordsGround[0], false, 2, "nedaudz_aprusejis", new Bonus());
		inventoryPanels[0].itemInSlot = new Item(10, "linu_kapuce", 0, 0f, 0, 0, itemList.agilitySet1[0], itemList.agilitySet1Ground[0], false, 1, "ausim_silti", new Bonus());
		inventoryPanels[1].itemInSlot = new Item(12, "linu_cimdi", 0, 0f, 0, 0, itemList.agilitySet1[2], itemList.agilitySet1Ground[2], true, 1, null, new Bonus());
		inventoryPanels[2].itemInSlot = new Item(13, "linu_svarki", 0, 0f, 0, 0, itemList.agilitySet1[3], itemList.agilitySet1Ground[3], true, 1, "tikai_isti_viri_nesa", new Bonus());
		inventoryPanels[3].itemInSlot = new Item(14, "pastalas", 0, 0f, 0, 0, itemList.agilitySet1[4], itemList.agilitySet1Ground[4], true, 1, "lec_tiem_citiem_lidzi", new Bonus());
		inventoryPanels[4].itemInSlot = new Item(11, "linu_krekls", 0, 0f, 0, 10, itemList.agilitySet1[1], itemList.agilitySet1Ground[1], true, 1, "ne_seviski_balts", new Bonus());
		inventoryPanels[7].itemInSlot = new Item(10, "brilles", 0, 0f, 0, 0, itemList.blingSet1[0], itemList.blingSet1Ground[0], false, 1, string.Empty, new Bonus());
	}
	// Use this for initialization
	void Start () 
	{
		// Starts empty and is replaced once a bow is drawn into slot 0.
		arrowRenderer = new MeshRenderer[0];
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	/// <summary>
	/// Instantiates obj at the player and parents it there. Each bone in its Armature whose name
	/// equals a player bone is moved under that bone with zero local offset and rotation, so the
	/// skinned mesh follows the player's skeleton. Bones with no match stay where they are. The
	/// moved bones are handed back through armatureInstance so the caller can destroy them later.
	/// </summary>
	void ParentClothing(ref Transform instance, Transform obj, ref Transform[] armatureInstance)
	{
		instance = (Transform)Instantiate(obj, player.position, player.rotation);
		instance.parent = player;
		armatureInstance = instance.FindChild("Armature").GetComponentsInChildren<Transform>();
		foreach(Transform armatureInstancePart in armatureInstance)
		{
			foreach(Transform playerArmaturePart in playerArmature)
			{
				if(armatureInstancePart.name == playerArmaturePart.name)
				{
					armatureInstancePart.parent = playerArmaturePart;
					armatureInstancePart.localPosition = Vector3.zero;
					armatureInstancePart.localRotation = Quaternion.identity;
				}
			}
		}
	}
	
	void InstantiateDefaultBody()
	{
		// Order follows defaultBody: head, torso, hands, legs, feet.
		ParentClothing(ref defaultHeadInstance, defaultBody[0], ref tempArmature);
		ParentClothing(ref defaultTorsoInstance, defaultBody[1], ref tempArmature);
		ParentClothing(ref defaultHandsInstance, defaultBody[2], ref tempArmature);
		ParentClothing(ref defaultLegsInstance, defaultBody[3], ref tempArmature);
		ParentClothing(ref defaultFeetInstance, defaultBody[4], ref tempArmature);
		tempArmature = null;
	}
		
	/// <summary>
	/// Rebuilds the player model for equipment slot 0 to 6 from that panel's item. Any other slot
	/// number is ignored.
	/// </summary>
	public void Draw(int slot)
	{
		//return if slot number outside of equipment
		if(slot < 0 || slot > 6)
		{
			return;
		}
		
		//return if trying to wear a tool as a weapon
		if(slot == 0 || slot == 1 )
		{			
			// Hand slots refuse types 10 and up, which are clothing.
			if(equipPanels[slot].itemInSlot.type >= 10)
			{
				return;
			}
		}
		
		//attempt to wear something wrong. go away
		if(slot == 2 && equipPanels[slot].itemInSlot.type != 10 && equipPanels[slot].itemInSlot.type != 0){return;}
		if(slot == 3 && equipPanels[slot].itemInSlot.type != 11 && equipPanels[slot].itemInSlot.type != 0){return;}
		if(slot == 4 && equipPanels[slot].itemInSlot.type != 12 && equipPanels[slot].itemInSlot.type != 0){return;}
		if(slot == 5 && equipPanels[slot].itemInSlot.type != 13 && equipPanels[slot].itemInSlot.type != 0){return;}
		if(slot == 6 && equipPanels[slot].itemInSlot.type != 14 && equipPanels[slot].itemInSlot.type != 0){return;}
		
		//weapons
		if(slot == 0)
		{
			// The old weapon is destroyed first, so an empty item simply clears the hand.
			if(activeInstanceOfWeapon != null)
			{
				Destroy(activeInstanceOfWeapon.gameObject);
			}
			
			if(equipPanels[slot].itemInSlot.type == 0)
			{
				activeInstanceOfWeapon = null;
			}
			else
			{
				activeInstanceOfWeapon = (Transform)Instantiate(equipPanels[slot].itemInSlot.gameModel, hand.position, hand.rotation);
				activeInstanceOfWeapon.parent = hand;
				// The prefab's own stored position and rotation serve as its offset relative to
				// the hand bone.
				activeInstanceOfWeapon.localPosition = equipPanels[slot].itemInSlot.gameModel.position;
				activeInstanceOfWeapon.localRotation = equipPanels[slot].itemInSlot.gameModel.rotation;
			}
			
			if(equipPanels[slot].itemInSlot.type == 1)
			{
				// The template arrow on the bow string is cloned once per projectile and then
				// destroyed, so only the clones remain. Their renderers are stored for TurnArrowOn
				// and TurnArrowOff.
				bowAnimation = activeInstanceOfWeapon.GetComponent<Animation>();
				arrowRenderer = new MeshRenderer[stats.numberOfProjectiles];
				Transform tempArrow = activeInstanceOfWeapon.Find("loks").Find("main").Find("string").Find("arrow").GetComponent<Transform>();
				for(int i=0; i < stats.numberOfProjectiles; i++)
				{
					Transform tempArrows = (Transform)Instantiate(tempArrow, tempArrow.position, tempArrow.rotation);
					float maxArrowDistance = 0.3f;
					//arrows are spread evenly from -maxArrowDistance / 2 to maxArrowDistance / 2
					float arrowDistanceOffset = 0;
					if(stats.numberOfProjectiles != 1)
					{
						// With 3 projectiles the offsets are -0.15, 0 and 0.15. A single
						// projectile keeps offset 0, which also avoids dividing by zero.
						arrowDistanceOffset = (maxArrowDistance / (stats.numberOfProjectiles - 1) * i) - (maxArrowDistance / 2);
					}
					tempArrows.parent = activeInstanceOfWeapon.Find("loks").Find("main").Find("string").GetComponent<Transform>();
					tempArrows.localPosition = new Vector3(0.65f, 0f, arrowDistanceOffset);
					// Yaw is 180 minus 20 per unit of offset. The offsets above give 183, 180 and
					// 177 degrees, fanning the arrows out.
					tempArrows.localRotation = Quaternion.Euler(0,(180 - (arrowDistanceOffset*20) ), 0);
					// X scale stays 1 while the other two axes take stats.projectileSize.
					tempArrows.localScale = new Vector3(1, stats.projectileSize, stats.projectileSize);
					arrowRenderer[i] = tempArrows.GetComponent<MeshRenderer>();
				}
				Destroy(tempArrow.gameObject);
			}
		}
			
		//for now, off hand only has items with gameModels
		if(slot == 1)
		{
			if(secondWeaponInstance != null)
			{
				Destroy(secondWeaponInstance.gameObject);
			}
			
			if(equipPanels[slot].itemInSlot.type == 0)
			{
				secondWeaponInstance = null;
			}
			else
			{
				// The off-hand model hangs on the chest bone instead of the hand.
				secondWeaponInstance = (Transform)Instantiate(equipPanels[slot].GetComponent<DragScript>().itemInSlot.gameModel, chest.position, chest.rotation);
				secondWeaponInstance.parent = chest;
			}
			
			if(equipPanels[slot].itemInSlot.type == 1)
			{
				// A back-mounted bow loses its arrow and takes a fixed pose. Type 2 gets its own
				// fixed pose, and other non-empty types keep the chest's pose.
				Destroy(secondWeaponInstance.Find("loks").Find("main").Find("string").Find("arrow").gameObject);
				secondWeaponInstance.localPosition = new Vector3(-0.04f, 0.047f, -0.108f);
    			Quaternion currentQuaternion = Quaternion.identity;
    			currentQuaternion.eulerAngles = new Vector3(297f, 278.5f, 173.7f);
				secondWeaponInstance.localRotation = currentQuaternion;
			}
			
			if(equipPanels[slot].itemInSlot.type == 2)
			{
				secondWeaponInstance.localPosition = new Vector3(-0.4f, 0.16f, -0.1f);
				Quaternion currentQuaternion = Quaternion.identity;
				currentQuaternion.eulerAngles = new Vector3(20.39f, 89.58f, 269.75f);
				secondWeaponInstance.localRotation = currentQuaternion;
			}
		}
		
		//clothing
		if(slot == 2)
		{
			DrawClothing(ref headInstance, ref headArmatureInstance, ref defaultHeadInstance, slot);
		}
		
		if(slot == 3)
		{
			DrawClothing(ref torsoInstance, ref torsoArmatureInstance, ref defaultTorsoInstance, slot);	
		}
		
		if(slot == 4)
		{
			DrawClothing(ref handsInstance, ref handsArmatureInstance, ref defaultHandsInstance, slot);		
		}
		
		if(slot == 5)
		{
			DrawClothing(ref legsInstance, ref legsArmatureInstance, ref defaultLegsInstance, slot);		
		}
		
		if(slot == 6)
		{
			DrawClothing(ref feetInstance, ref feetArmatureInstance, ref defaultFeetInstance, slot);			
		}
	}
	
	/// <summary>
	/// Removes the slot's previous bones and model. An empty item re-shows the default body part.
	/// Otherwise the new model is bound to the skeleton and the default part is hidden when the
	/// item's disableDefault is true. The ref fields are overwritten so the next call can clean
	/// them up.
	/// </summary>
	void DrawClothing(ref Transform clothInstance, ref Transform[] armatureInstance, ref Transform defaultInstance, int slot)
	{
		// Bones are destroyed first because ParentClothing moved them out of the clothing
		// instance. Destroying the instance alone would leave them on the skeleton.
		if(armatureInstance != null && armatureInstance.Length > 0)
		{
			foreach(Transform instance in armatureInstance)
			{
				Destroy(instance.gameObject);
			}
			armatureInstance = null;
		}
		
		if(clothInstance != null)
		{
			Destroy(clothInstance.gameObject);
		}
		
		if(equipPanels[slot].itemInSlot.type == 0)
		{
			clothInstance = null;
			defaultInstance.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
		}
		else
		{
			ParentClothing(ref clothInstance, equipPanels[slot].itemInSlot.gameModel, ref armatureInstance);
			if(equipPanels[slot].itemInSlot.disableDefault)
			{
				defaultInstance.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
			}
			else
			{
				defaultInstance.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Restarts the shooting clip, but only while slot 0 holds a type 1 item.
	/// </summary>
	public void PlayBowShoot()
	{
		if(equipPanels[0].itemInSlot.type == 1)
		{
			bowAnimation.Stop();
			// Speed scales inversely with attack time. An attack time of 0.8 plays the clip at
			// normal speed, and 0.4 plays it at speed 2.
			bowAnimation["bow_shooting"].speed = 0.8f / stats.currentAttackTime;
			bowAnimation.Play("bow_shooting");
		}
	}
	
	public void TurnArrowOff()
	{
		// Both arrow toggles loop up to stats.numberOfProjectiles and skip null entries.
		for(int i=0; i < stats.numberOfProjectiles; i++)
		{
			if(arrowRenderer[i] != null)
			{
				arrowRenderer[i].enabled = false;
			}
		}
	}
	
	public void TurnArrowOn()
	{
		for(int i=0; i < stats.numberOfProjectiles; i++)
		{
			if(arrowRenderer[i] != null)
			{
				arrowRenderer[i].enabled = true;
			}
		}	
	}
	
	/// <summary>
	/// Exchanges the items in slots 0 and 1, then moves each panel's display model under the other
	/// panel while keeping its local position. The itemModel fields are swapped last so each panel
	/// refers to the model now under it.
	/// </summary>
	public void SwapWeapons()
	{
		//swap item data
		Item tempItem = equipPanels[0].itemInSlot;
		equipPanels[0].itemInSlot = equipPanels[1].itemInSlot;
		equipPanels[1].itemInSlot = tempItem;
		
		//swap models
		Vector3 tempVector;
		if(equipPanels[0].itemModel != null)
		{
			tempVector = equipPanels[0].itemModel.localPosition;
			equipPanels[0].itemModel.parent = equipPanels[1].GetComponent<RectTransform>();
			equipPanels[0].itemModel.localPosition = tempVector;
		}
		if(equipPanels[1].itemModel != null)
		{
			tempVector = equipPanels[1].itemModel.localPosition;
			equipPanels[1].itemModel.parent = equipPanels[0].GetComponent<RectTransform>();
			equipPanels[1].itemModel.localPosition = tempVector;
		}
		Transform tempTransform = equipPanels[0].itemModel;
		equipPanels[0].itemModel = equipPanels[1].itemModel;
		equipPanels[1].itemModel = tempTransform;
	}
	
	/// <summary>
	/// Creates stats.backpackSize panels under CharacterScreen/Slots, each with reset local
	/// rotation, scale and position and holding the shared empty item. The panel array is replaced
	/// by the new set.
	/// </summary>
	public void DrawInventoryPanels()
	{
		RectTransform[] tempPanels = new RectTransform[stats.backpackSize];
		inventoryPanels = new DragScript[stats.backpackSize];
		
		for(int i=0; i < inventoryPanels.Length; i++)
		{
			tempPanels[i] = Instantiate(itemPanel);
			inventoryPanels[i] = tempPanels[i].GetComponent<DragScript>();	
			inventoryPanels[i].GetComponent<RectTransform>().SetParent(charScreenRenderer.gameObject.transform.FindChild("Slots").GetComponent<RectTransform>());
			inventoryPanels[i].GetComponent<RectTransform>().localRotation = Quaternion.identity;
			inventoryPanels[i].GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
			inventoryPanels[i].GetComponent<RectTransform>().localPosition = Vector3.zero;
			inventoryPanels[i].itemInSlot = emptyItem;
		}
	}
	
	/// <summary>
	/// Creates seven panels under CharacterScreen/equip, each holding the shared empty item and
	/// showing the equipIcon with the same index. Each panel is then placed at a fixed position.
	/// </summary>
	public void DrawEquipPanels()
	{
		RectTransform[] tempPanels = new RectTransform[7];
		equipPanels = new DragScript[7];
		for(int i = 0; i < equipPanels.Length; i++)
		{
			tempPanels[i] = Instantiate(itemPanel);
			equipPanels[i] = tempPanels[i].GetComponent<DragScript>();
			equipPanels[i].GetComponent<RectTransform>().SetParent(charScreenRenderer.gameObject.transform.FindChild("equip").GetComponent<RectTransform>());
			equipPanels[i].GetComponent<RectTransform>().localRotation = Quaternion.identity;
			equipPanels[i].GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
			
			// give empty item
			equipPanels[i].itemInSlot = emptyItem;
			//give it empty icon
			equipPanels[i].transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite = uiHandler.equipIcon[i];
		}
		
		// The layout places the head (slot 2) at the top, at y 500, and the feet (slot 6) at the
		// bottom, at y -250.
		equipPanels[0].GetComponent<RectTransform>().localPosition = new Vector3(-375, 250, 0);
		equipPanels[1].GetComponent<RectTransform>().localPosition = new Vector3(125, 250, 0);
		equipPanels[2].GetComponent<RectTransform>().localPosition = new Vector3(-125, 500, 0);
		equipPanels[3].GetComponent<RectTransform>().localPosition = new Vector3(-125, 250, 0);
		equipPanels[4].GetComponent<RectTransform>().localPosition = new Vector3(125, 0, 0);
		equipPanels[5].GetComponent<RectTransform>().localPosition = new Vector3(-125, 0, 0);
		equipPanels[6].GetComponent<RectTransform>().localPosition = new Vector3(-125,-250, 0);
	}
}
