/*
 * Whenever the animator enters this state, the cursor switches to the smith texture.
 */
using UnityEngine;

public class MouseSmith : StateMachineBehaviour {

    public Texture2D smith;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Cursor.SetCursor(smith, new Vector2(16, 15), CursorMode.Auto);
    }
}
