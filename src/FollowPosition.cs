/*
 * Each Update snaps this object to the target's position plus offset, copying position only and
 * not rotation.
 */
using UnityEngine;

public class FollowPosition : MonoBehaviour {

    public Transform target;

    private Transform trans;

    public Vector3 offset;

	// Use this for initialization
	void Start () {
        trans = transform;
	}
	
	// Update is called once per frame
	void Update () {
        trans.position = target.position + offset;
	}
}
