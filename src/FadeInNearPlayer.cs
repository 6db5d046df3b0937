/*
 * Sets the material's _TintColor alpha from the object's distance to the player. currentDistance
 * is 20 minus that distance, so with startFadeDistance 10 the object is transparent within 10
 * units, and beyond that the alpha rises linearly with distance without an upper clamp. The
 * isInvisible flag makes the transparent colour be written only once.
 */
using UnityEngine;

public class FadeInNearPlayer : MonoBehaviour {
    private Transform player;
    private Material material;
    private float currentDistance;
    public float startFadeDistance = 10;
    public float maxAlpha = 0.1f;
    private bool isInvisible;

	// Use this for initialization
	void Start () {
        player = GameObject.Find("player").GetComponent<Transform>();
        material = gameObject.GetComponent<MeshRenderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
        currentDistance = 20 - Vector3.Distance(player.position, transform.position);
        
        if (currentDistance < startFadeDistance)
        {
            // For example, at 25 units away currentDistance is -5, a is 1.5 and the alpha is 0.15.
            float a = (startFadeDistance - currentDistance) / startFadeDistance;
            material.SetColor("_TintColor", new Color(1.0f, 0.05f, 0.0f, a * maxAlpha));
            isInvisible = false;
        }
        else if(!isInvisible)
        {
            material.SetColor("_TintColor", new Color(1.0f, 0.05f, 0.0f, 0.0f));
            isInvisible = true;
        }
    }
}
