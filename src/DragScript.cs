/*
 * Each slot holds an Item and an optional 3D model child, and items move between slots by
 * left-dragging or right-clicking. Drag state lives in three static fields shared by every slot:
 * OnBeginDrag on the source fills them, OnDrag moves the model under the mouse, OnDrop on the
 * target calls SwapSlots, and EndDragging clears them. A right click picks a target through
 * FindTargetSlot and runs the same swap. SwapSlots exchanges items and models, recalculates stats,
 * redraws slotType 0 slots, plays sounds and refreshes enchant text. An item of type 0 counts as
 * empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IPointerExitHandler, IPointerEnterHandler, IPointerClickHandler {

    //Static referens to item in model form
    public static Transform itemBeingDraggedModel;
    //Start position oof dragging
    public static Vector3 startPos;
    //What current slot is being dragged
    public static DragScript slotBeingDragged;
	// This slot stats
	public Item itemInSlot;
	// Model ref
	public Transform itemModel;
	// Slot type for validity
	public int slotType;
	// Slot number for belt and equip slots rotation and warrior & rogue gloves
	public int slotNumber;

	// This ref to handler
	InventoryHandler inventoryHandler;
    Stats stats;
    Transform trans;
    GameObject image;
    PlayerControl playerControl;
    AudioHandler audioHandler;
    UIHandler uiHandler;
    Transform player;

    Vector3 screenPos;

    void Awake() {
        inventoryHandler = GameObject.Find("InventoryHandler").GetComponent<InventoryHandler>();
        stats = GameObject.Find("player").GetComponent<Stats>();
        playerControl = GameObject.Find("player").GetComponent<PlayerControl>();
        audioHandler = GameObject.Find("AudioHandler").GetComponent<AudioHandler>();
        player = GameObject.Find("player").GetComponent<Transform>();
        uiHandler = GameObject.Find("UIHandler").GetComponent<UIHandler>();

        trans = transform;
        image = trans.FindChild("Image").gameObject;
    }

    void Start() {
        // Set item model
		if (gameObject.transform.GetComponentInChildren<MeshRenderer>() != null) itemModel = gameObject.transform.GetComponentInChildren<MeshRenderer>().transform;
        // A slot left without an item gets the shared emptyItem, so later reads of itemInSlot.type
        // have an object to read.
        if (itemInSlot == null) itemInSlot = inventoryHandler.emptyItem;
    }

    void Update() {
        // Any child beyond Image, such as a model that SwapSlots parents here, hides Image; with
        // Image alone it shows again.
        if ( trans.childCount > 1 )     image.SetActive(false);
        else                            image.SetActive(true);

        // Holding Swap cancels a drag every frame, and because every slot runs this, any slot's
        // Update can end it.
        if (Input.GetButton("Swap")) EndDragging();
    }

    /// <summary>
    /// Called when item starts to get dragged
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag (PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        if (stats.isDead) return;

        // Do this if itemInSlot is not empty
        if (itemInSlot != inventoryHandler.emptyItem) {
            // Set static references
            itemBeingDraggedModel = itemModel;
            // The source slot stores itself and its model in the shared statics; startPos keeps
            // the model's local position so an unhandled drop can put it back.
            slotBeingDragged = this;
            startPos = itemBeingDraggedModel.localPosition;

            // Detach item model from armature and change drag bool
			itemBeingDraggedModel.parent = null;
			stats.draggingItem = true;
		}
	}


    /// <summary>
    /// Called per frame when dragging
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag (PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        screenPos = Input.mousePosition;
        // ScreenToWorldPoint treats z as distance in front of the camera, so the model floats 2
        // units ahead of the second camera in Camera.allCameras.
        screenPos.z = 2f;
		// Move item model to follow the mouse
		if (slotBeingDragged != null) {
            itemBeingDraggedModel.position = Camera.allCameras[1].ScreenToWorldPoint(screenPos);
		}
	}


    /// <summary>
    /// Called when dragging ends
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag (PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        EndDragging();
	}

    /// <summary>
    /// If a successful SwapSlots already cleared the statics, only the tooltip and draggingItem are
    /// reset; otherwise the model returns to the source slot at startPos.
    /// </summary>
    public void EndDragging() {
        
        uiHandler.tooltip.GetComponent<CanvasGroup>().alpha = 0f;

        // Check if dragging reference is null
        if (slotBeingDragged != null) {
            // Reset models position
            itemBeingDraggedModel.parent = slotBeingDragged.trans;
            // The source slot comes from the static because the Swap check in Update can call this
            // on any slot.
            itemBeingDraggedModel.localPosition = startPos;
            
            itemBeingDraggedModel = null;
            slotBeingDragged = null;
		}

        // Update drag boolean
        stats.draggingItem = false;
    } 


    /// <summary>
    /// Called when source slot is dropped on new slot
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrop (PointerEventData eventData) {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        SwapSlots();
        // After a swap slotBeingDragged is null, so this shows the tooltip for the item now here;
        // after a refused swap it stays set and this returns at once.
        OnPointerEnter(null);
	}


    public void OnPointerEnter (PointerEventData eventData) {

        // Tooltips stay hidden during a drag, and an empty slot hides any tooltip instead of
        // printing one.
        if (slotBeingDragged != null) return;
        if (itemInSlot.type == 0) {
            OnPointerExit(null);
            return;
        }
            
        uiHandler.ClearTooltipText();
        uiHandler.tooltip.GetComponent<CanvasGroup>().alpha = 1f;
        uiHandler.PrintTooltip(itemInSlot, false);
        
    }

    public void OnPointerExit (PointerEventData eventData) {
        if (slotBeingDragged == null) {
            uiHandler.tooltip.GetComponent<CanvasGroup>().alpha = 0f;
        }
    }

    /// <summary>
    /// Only a right click, or a call with null eventData, gets past the checks; the target found is
    /// stored in slotBeingDragged so SwapSlots treats this slot and the target as a drag pair.
    /// </summary>
    public void OnPointerClick (PointerEventData eventData) {

        // If dragging something or slot empty return
        if (slotBeingDragged != null || itemInSlot.type == 0) return;
        // If right click return
        if (eventData != null && eventData.button != PointerEventData.InputButton.Right) return;
        // If dead return
        if (stats.isDead) return;


        // Find slot to target based on source slot type
        slotBeingDragged = FindTargetSlot();
        
        // Return if no valid slot was found
        if (!isValidItemType() || slotBeingDragged == null) {
            // The static was borrowed to hold the target, so it must be cleared when no valid
            // target exists, or later drags and tooltips would see a stale slot.
            slotBeingDragged = null;
            return;
        }
        
        if (slotBeingDragged.itemInSlot.type != 0)
        {
            // When the target holds an item, its model plays the dragged model's role, so
            // SwapSlots moves it here at its own local position; an empty target leaves this slot
            // with no model.
            itemBeingDraggedModel = slotBeingDragged.itemModel;
            startPos = itemBeingDraggedModel.localPosition;
        }
        else itemBeingDraggedModel = null;
        
        SwapSlots();
        OnPointerEnter(null);
    }

    /// <summary>
    /// Decides what slot has a validity to the source slot, mostly for right clicking
    /// </summary>
    DragScript FindTargetSlot() {
        // Null stays the result when nothing fits, such as a full inventory or a slotType 1 item
        // whose type is above 14.
        DragScript tmpSlot = null;

        // Outside the shop, a slotType 0 item goes to the first inventory panel whose item type is
        // 0.
        if (slotType == 0 && !stats.inShop) {
            
            for (int i = 0; i < inventoryHandler.inventoryPanels.Length; i++) {
                if (inventoryHandler.inventoryPanels[i].itemInSlot.type == 0) {
                    tmpSlot = inventoryHandler.inventoryPanels[i];
                    break;
                }
            }

        } else if (slotType == 1 && !stats.inShop) {

            // Check for gloves
            if (itemInSlot.type == 10) tmpSlot = inventoryHandler.equipPanels[2];
            // Types 10 to 14 map one-to-one onto equipPanels 2 to 6, so type 12 goes to
            // equipPanels[4] even when it is occupied.
            if (itemInSlot.type == 11) tmpSlot = inventoryHandler.equipPanels[3];
            if (itemInSlot.type == 12) tmpSlot = inventoryHandler.equipPanels[4];
            if (itemInSlot.type == 13) tmpSlot = inventoryHandler.equipPanels[5];
            if (itemInSlot.type == 14) tmpSlot = inventoryHandler.equipPanels[6];

            // Not gloves
            if (itemInSlot.type < 10 && itemInSlot.type > 0) {

                // Trying to find empty slot
                if (inventoryHandler.equipPanels[0].itemInSlot.type == 0) tmpSlot = inventoryHandler.equipPanels[0];
                else if (inventoryHandler.equipPanels[1].itemInSlot.type == 0) tmpSlot = inventoryHandler.equipPanels[1];
                // Default to main hand
                else tmpSlot = inventoryHandler.equipPanels[0];
            }
            
        } else if (stats.inShop && slotType != 2) {
            // In the shop, every click outside slotType 2 targets laktaPanel, whatever the item
            // type.
            tmpSlot = inventoryHandler.laktaPanel;
        } else if (slotType == 2) {
            tmpSlot = FindPlaceInInventory(itemInSlot);
        }

        return tmpSlot;
    }

    /// <summary>
    /// Decides if source slot doesnt match slot to be swapped with
    /// </summary>
    /// <returns></returns>
    bool isValidItemType() {

        if (slotBeingDragged == null) return false;
        
        bool draggingNotEmpty = false;
        // This slot is slotType 0 and a non-empty item is arriving, so that item must suit this
        // slotNumber.
        if (slotType == 0 && slotBeingDragged.itemInSlot.type != 0) draggingNotEmpty = true;

        bool hoverNotEmpty = false;
        // The mirror case: the other slot is slotType 0 and this slot's non-empty item will move
        // there, so it must suit that slotNumber.
        if (slotBeingDragged.slotType == 0 && itemInSlot.type != 0) hoverNotEmpty = true;


        // SlotNumbers 0 and 1 take types below 10, and slotNumbers 2 to 6 take exactly 10 to 14; a
        // type 12 item passes on slotNumber 4 but fails on slotNumber 0.
        if (draggingNotEmpty) {
            if (slotNumber == 0 && slotBeingDragged.itemInSlot.type >= 10) return false;
            if (slotNumber == 1 && slotBeingDragged.itemInSlot.type >= 10) return false;
            if (slotNumber == 2 && slotBeingDragged.itemInSlot.type != 10) return false;
            if (slotNumber == 3 && slotBeingDragged.itemInSlot.type != 11) return false;
            if (slotNumber == 4 && slotBeingDragged.itemInSlot.type != 12) return false;
            if (slotNumber == 5 && slotBeingDragged.itemInSlot.type != 13) return false;
            if (slotNumber == 6 && slotBeingDragged.itemInSlot.type != 14) return false;
        }

        if (hoverNotEmpty) {
            if (slotBeingDragged.slotNumber == 0 && itemInSlot.type >= 10) return false;
            if (slotBeingDragged.slotNumber == 1 && itemInSlot.type >= 10) return false;
            if (slotBeingDragged.slotNumber == 2 && itemInSlot.type != 10) return false;
            if (slotBeingDragged.slotNumber == 3 && itemInSlot.type != 11) return false;
            if (slotBeingDragged.slotNumber == 4 && itemInSlot.type != 12) return false;
            if (slotBeingDragged.slotNumber == 5 && itemInSlot.type != 13) return false;
            if (slotBeingDragged.slotNumber == 6 && itemInSlot.type != 14) return false;
        }

        return true;
    }

    /// <summary>
    /// Swaps the items involved
    /// </summary>
    void SwapSlots() {
        // Drops reach this with no earlier check, so this condition is what enforces the slot
        // rules for them; a refused drop changes nothing.
        if (slotBeingDragged != null && isValidItemType() && !stats.isDead ) {

            // Copy item reference
            Item itemCopy = itemInSlot;
            itemInSlot = slotBeingDragged.itemInSlot;
            slotBeingDragged.itemInSlot = itemCopy;

            // Copy model reference
            if (itemModel != null) {
                // This slot's model moves under the other slot and keeps its local offset; the
                // local startPos hides the static only inside this block, and the static is used
                // below.
                Vector3 startPos = itemModel.localPosition;
                itemModel.parent = slotBeingDragged.GetComponent<RectTransform>();
                itemModel.localPosition = startPos;

                slotBeingDragged.itemModel = itemModel;
            } else slotBeingDragged.itemModel = null;

            // Copy fetched reference
            if (itemBeingDraggedModel != null) {
                itemModel = itemBeingDraggedModel;
                itemModel.parent = trans;
                itemModel.localPosition = startPos;
            } else itemModel = null;

            // Recalculate player stats with new item
            stats.RecalculateStats();

            // If one of the swap slots is hand slot, trigger the swap animation
            if ((slotType == 0 && slotNumber == 0) || (slotBeingDragged.slotType == 0 && slotBeingDragged.slotNumber == 0)) playerControl.SetSwap();

            // Draws inventory if its belt slot
            if (slotType == 0) inventoryHandler.Draw(slotNumber);
            if (slotBeingDragged.slotType == 0) inventoryHandler.Draw(slotBeingDragged.slotNumber);

            // Let's play some sounds
            if (slotType != 1 || slotBeingDragged.slotType != 1) {
                // Sounds play unless both slots are slotType 1, once for each item's material; a
                // material outside 1 to 3 stays silent.
                PlayItemSound(itemInSlot.material);
                PlayItemSound(slotBeingDragged.itemInSlot.material);
            }

            // If the slot involved is enchant slot clear the enchant text and print the new one
            if (slotType == 2) {
                // The enchant text is rebuilt from the item now in the slotType 2 slot, or left
                // cleared when that slot is empty.
                uiHandler.ClearEnchantText();
                if (itemInSlot.type != 0) uiHandler.PrintTooltip(itemInSlot, true);
            }

            if (slotBeingDragged.slotType == 2) {
                uiHandler.ClearEnchantText();
                if (slotBeingDragged.itemInSlot.type != 0) uiHandler.PrintTooltip(slotBeingDragged.itemInSlot, true);
            }

            // Dont forget to null static references
            itemBeingDraggedModel = null;
            // Clearing the statics here also means a later EndDragging will not move the model
            // back to startPos.
            slotBeingDragged = null;

        }
    }

    /// <summary>
    /// Find correct slot in inventory based on item type
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    DragScript FindPlaceInInventory (Item item) {
        DragScript tmpSlot = null;
        bool foundPlace = false;
        
        // Unlike FindTargetSlot, this picks only empty equip slots: types 10 to 14 try equipPanels
        // 2 to 6, types 1 to 9 try equipPanels 0 then 1, and anything unplaced falls to the first
        // empty inventory panel, or null.
        if (item.type == 10 && inventoryHandler.equipPanels[2].itemInSlot.type == 0) {
            tmpSlot = inventoryHandler.equipPanels[2];
            foundPlace = true;
        }
        if (item.type == 11 && inventoryHandler.equipPanels[3].itemInSlot.type == 0) {
            tmpSlot = inventoryHandler.equipPanels[3];
            foundPlace = true;
        }
        if (item.type == 12 && inventoryHandler.equipPanels[4].itemInSlot.type == 0) {
            tmpSlot = inventoryHandler.equipPanels[4];
            foundPlace = true;
        }
        if (item.type == 13 && inventoryHandler.equipPanels[5].itemInSlot.type == 0) {
            tmpSlot = inventoryHandler.equipPanels[5];
            foundPlace = true;
        }
        if (item.type == 14 && inventoryHandler.equipPanels[6].itemInSlot.type == 0) {
            tmpSlot = inventoryHandler.equipPanels[6];
            foundPlace = true;
        }
        if (item.type < 10 && item.type > 0) {
            if (inventoryHandler.equipPanels[0].itemInSlot.type == 0) {
                tmpSlot = inventoryHandler.equipPanels[0];
                foundPlace = true;
            } else if (inventoryHandler.equipPanels[1].itemInSlot.type == 0) {
                tmpSlot = inventoryHandler.equipPanels[1];
                foundPlace = true;
            }
        }
        // If item type correct slot isnt found
        if (!foundPlace) {
            // A type 5 item with equipPanels 0 and 1 both full lands in the first inventory panel
            // whose type is 0.
            for (int i = 0; i < inventoryHandler.inventoryPanels.Length; i++) {
                if (inventoryHandler.inventoryPanels[i].itemInSlot.type == 0) {
                    tmpSlot = inventoryHandler.inventoryPanels[i];
                    break;
                }
            }
        }

        return tmpSlot;
    }

    /// <summary>
    /// Plays a wield sound based on the item material
    /// </summary>
    /// <param name="material"></param>
    void PlayItemSound (int material) {
        // Materials 1, 2 and 3 pick a random clip from the cloth, metal and bow arrays;
        // Random.Range with ints excludes its upper bound, so it picks among all of an array's
        // clips.
        if (material == 1) audioHandler.PlaySound(audioHandler.wieldCloth[UnityEngine.Random.Range(0, audioHandler.wieldCloth.Length)], player, player.position, 1f);
        if (material == 2) audioHandler.PlaySound(audioHandler.wieldMetal[UnityEngine.Random.Range(0, audioHandler.wieldMetal.Length)], player, player.position, 1f);
        if (material == 3) audioHandler.PlaySound(audioHandler.wieldBow[UnityEngine.Random.Range(0, audioHandler.wieldBow.Length)], player, player.position, 1f);
    }
}
