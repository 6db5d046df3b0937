/*
 * Waits sinkingTimeOut seconds, then lowers the object by sinkingSpeed units per second, and
 * destroys it once timeOut seconds have passed. With the defaults it sinks for one second, about
 * one unit, before removal.
 */
using UnityEngine;

public class DeathSink : MonoBehaviour {

    private Transform trans;
    public float timeOut = 2;
    public float sinkingSpeed = 1;
    public float sinkingTimeOut = 1;

	// Use this for initialization
	void Start () {
        trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
        sinkingTimeOut -= Time.deltaTime;
        if(sinkingTimeOut <= 0){
            trans.position = new Vector3(trans.position.x, trans.position.y - sinkingSpeed * Time.deltaTime, trans.position.z);
        }
        timeOut -= Time.deltaTime;
        if(timeOut <= 0){
            Destroy(gameObject);
        }
	}
}
