/*
 * Shows an enemy's health as a Scrollbar under HealthbarGUILayer that follows target on screen in
 * LateUpdate. Each UpdateBar call sets the fill, pops a damage number sized by crit level, and
 * shows a skull once health is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealthBar : MonoBehaviour {

    public Transform target;
    
    RectTransform rectTrans;
    UIHandler uiHandler;
    Scrollbar scrollbar;
    Animator textAnim;
    Text damageText;
    Outline critOutline;

    Vector3 dup;
    
	void Awake () {
        uiHandler = GameObject.Find("UIHandler").GetComponent<UIHandler>();
        transform.SetParent(GameObject.Find("HealthbarGUILayer").transform);
        textAnim = transform.FindChild("Damage").GetComponent<Animator>();
        damageText = transform.FindChild("Damage").GetComponent<Text>();
        critOutline = transform.FindChild("Damage").GetComponent<Outline>();
        rectTrans = gameObject.GetComponent<RectTransform>();
        // dup is (0, 1.4, 0), so the bar sits 1.4 world units above the target's position.
        dup = Vector3.up + Vector3.up;
        dup *= 0.7f;
        rectTrans.localScale = Vector3.one;
        scrollbar = GetComponent<Scrollbar>();
    }

    public void UpdateBar(float curHealth, float maxHealth, float lostHealth, bool critted, bool doubleCritted) {

        gameObject.SetActive(true);

        scrollbar.size = curHealth / maxHealth;

        textAnim.SetTrigger("pop");

        // While the enemy is alive the full loss shows; on a killing hit curHealth is zero or
        // below, so lostHealth + curHealth drops the overkill: 30 lost at -12 shows 18, and a kill
        // worth 1 or less shows 1.
        if (curHealth > 0f) damageText.text = lostHealth.ToString("0.");
        else if ((lostHealth + curHealth) > 1f) damageText.text = (lostHealth + curHealth).ToString("0.");
        else damageText.text = "1";
        
        if (critted) {
            damageText.fontSize = 90;
            damageText.text = damageText.text + "!";
            critOutline.effectDistance = new Vector2(3f, -3f);

            // doubleCritted counts only inside a crit, raising the number to 120 and two
            // exclamation marks.
            if (doubleCritted) {
                damageText.fontSize = 120;
                critOutline.effectDistance = new Vector2(6f, -6f);
                damageText.text = damageText.text + "!";
            }

        } else {
            damageText.fontSize = 70;
            critOutline.effectDistance = new Vector2(1f, -1f);
        }

        if (scrollbar.size < 0.001f) {
            scrollbar.enabled = false;
            transform.FindChild("Sliding Area").FindChild("Handle").GetComponent<Image>().enabled = false;
            transform.FindChild("Skull").gameObject.SetActive(true);
        }
    }

    void LateUpdate () {
        rectTrans.localPosition = uiHandler.UICoordFromWorldCoord(target.position + dup);
    }
}
