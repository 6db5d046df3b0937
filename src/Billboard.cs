/*
 * Turns this object every frame so its forward axis points at the Main Camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Transform target;

    void Awake()
    {
        target = GameObject.Find("Main Camera").GetComponent<Transform>();
    }

    void Update()
    {
        transform.LookAt(target.position);
    }
}
