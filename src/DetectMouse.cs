/*
 * Hovering this object's collider sets mouseOnSmith on the cursor animator, and a click opens the
 * inventory only while that animator's layer 0 is in its Smith state.
 */
using UnityEngine;

public class DetectMouse : MonoBehaviour {

    public Texture2D smith;
    public Texture2D attack;
    public Animator mouseMachine;
	// Use this for initialization
    void Awake() {
    
    }
	// Update is called once per frame
	void Update () {

	}

    void OnMouseEnter() {
        mouseMachine.SetBool("mouseOnSmith", true);
    }

    void OnMouseExit() {
        mouseMachine.SetBool("mouseOnSmith", false);
    }

    void OnMouseDown() {

        if (!mouseMachine.GetCurrentAnimatorStateInfo(0).IsName("Smith")){
            return;
        }

        ControlScript.instance.OpenInventory();
    }
}
