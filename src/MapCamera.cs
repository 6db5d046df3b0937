/*
 * Points this object straight down, resetting its rotation in LateUpdate each frame, after Update.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour 
{
	Transform trans;
	Quaternion down;
	
	void Awake () 
	{
		trans = transform;		
		down = Quaternion.Euler(90,0,0);
	}
	
	void Start () 
	{

	}
	
	void LateUpdate ()
	{
		trans.rotation = down;
	}
}
