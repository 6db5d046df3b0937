/*
 * Destroys its object 0.8 animation-seconds after start, scaled by the Animator speed, and
 * detaches it from its parent halfway through.
 */
using UnityEngine;

public class destroyOnEnd : MonoBehaviour {

    private float timeTillDestroy = 0.5f;
    private float currentTime;

	void Start () {
        // A speed of 2 gives 0.4 seconds.
        timeTillDestroy = 0.8f / this.gameObject.GetComponent<Animator>().speed;
        currentTime = 0f;
	}
	
	void Update () {
        currentTime += Time.deltaTime;
        if (currentTime > timeTillDestroy) {
            Destroy(this.gameObject);
        }
        if (currentTime > timeTillDestroy/2f) {
            this.transform.parent = null;
        }
	}
}
