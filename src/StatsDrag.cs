/*
 * Shows a tooltip for one stat while the pointer hovers over this object and hides it on exit,
 * through the scene's UIHandler.
 */
using UnityEngine;

public class StatsDrag : MonoBehaviour, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
{
	public int stat;
	private UIHandler uiHandler;

	private void Awake()
	{
		// Looks the handler up by object name once; Find returns null if that name is absent, so
		// this line would then throw.
		uiHandler = GameObject.Find("UIHandler").GetComponent<UIHandler>();
	}

	private void Update()
	{
	}

	public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
	{
		uiHandler.tooltip.GetComponent<CanvasGroup>().alpha = 1f;
		uiHandler.ClearTooltipText();
		uiHandler.PrintTooltip(stat, false);
	}

	public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
	{
		uiHandler.tooltip.GetComponent<CanvasGroup>().alpha = 0f;
	}
}
