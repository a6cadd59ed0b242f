/*
 * Shows TooltipText through the shared Tooltip while the pointer is over this UI element and hides
 * it when the pointer leaves. CraftingPanelManager rewrites the text as inventory and slots
 * change.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DisplayTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string TooltipText = "I am here!";

    public void OnPointerEnter(PointerEventData eventData)
    {
        Tooltip.ShowTooltip_Static(TooltipText);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tooltip.HideTooltip_Static();
    }
}
