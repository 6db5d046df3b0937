/*
 * Fills a UI bar toward barAmount, a 0 to 1 fraction, easing each frame and optionally blending
 * color.
 */
using UnityEngine;

public class Bar : MonoBehaviour {

    public float barAmount; //in percentage
    public RectTransform bar; //Bar prefab
    public Color emptyColor;
    public Color fullColor;
    public float padding = 2f;
    public float lerpSnappiness;
    public bool changingColor = true;

    RectTransform parent;
    UnityEngine.UI.Image barImage;

    float deltaSizeMin;
    float currentSize;

	// Use this for initialization
	void Awake () {
        barImage = bar.GetComponent<UnityEngine.UI.Image>();
        parent = gameObject.GetComponent<RectTransform>();

        barImage.color = fullColor;
        bar.localPosition = new Vector3(-parent.sizeDelta.x/2f + padding, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {

        deltaSizeMin = parent.sizeDelta.x;
        barAmount = Mathf.Clamp(barAmount, 0f, 1f);

        // Each frame closes that fraction of the gap: at 0.1, currentSize goes 0, 0.1, 0.19 toward
        // 1.
        currentSize = Mathf.Lerp(currentSize, barAmount, Time.deltaTime * lerpSnappiness);

        // The width offset grows with the unfilled part plus both paddings: parent 200 wide,
        // padding 2, currentSize 0.5 gives -104.
        bar.sizeDelta = new Vector2(-(deltaSizeMin) * (1f - currentSize) - padding * 2f, - padding * 2f);

        if (changingColor) {
            barImage.color = Color.Lerp(emptyColor, fullColor, currentSize);
        }
	}
}
