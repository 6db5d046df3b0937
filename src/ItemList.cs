/*
 * Holds inspector-assigned prefab arrays. Each held-model array is paired index-for-index with its
 * ground-model array.
 */
using UnityEngine;

public class ItemList : MonoBehaviour 
{
	public Transform[] bows;
	public Transform[] swords;
	public Transform[] agilitySet1;
	public Transform[] blingSet1;
	public Transform[] agilitySet1Ground;
	public Transform[] blingSet1Ground;
	public Transform[] bowsGround;
	public Transform[] swordsGround;
}
