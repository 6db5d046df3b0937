/*
 * Whenever the animator enters this state, the cursor switches to the default texture.
 */
using UnityEngine;

public class MouseDefault : StateMachineBehaviour {

    public Texture2D defaultTex;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Cursor.SetCursor(defaultTex, new Vector2(10, 5), CursorMode.Auto);
    }
}
