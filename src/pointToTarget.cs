/*
 * Keeps an exclamation marker one unit above the player, turned horizontally toward its target
 * enemy. When this marker's target comes within 13 units or is gone, every object tagged exclam is
 * destroyed.
 */
using UnityEngine;

public class pointToTarget : MonoBehaviour {

    public Transform target;
    private float distanceToTarget;
    private MeshRenderer meshRend;
    private Material material;

    void Start() {
        this.transform.parent = GameObject.Find("player").transform;
        this.transform.localPosition = Vector3.up;
        meshRend = this.gameObject.GetComponent<MeshRenderer>();
        material = meshRend.sharedMaterial;
    }

    void Update() {
        if (target != null) {
            // The marker's own height is used for the look point, so it only turns about the
            // vertical axis.
            this.transform.LookAt(new Vector3(target.position.x, this.transform.position.y, target.position.z));
            distanceToTarget = Vector3.Distance(this.transform.position, target.position);
            if (meshRend.enabled == false) {
                meshRend.enabled = true;
            }
            // This clears all markers, not just this one.
            if (distanceToTarget < 13f) {
                DeleteAllExclams();
            }
        }
        else {
            DeleteAllExclams();
        }
    }

    void DeleteAllExclams() {
        GameObject[] exclams = GameObject.FindGameObjectsWithTag("exclam");
        for (int i = 0; i < exclams.Length; i++) {
            Destroy(exclams[i]);
        }
    }
}
