/*
 * Exposes the standard input module's last left-mouse pointer data so other code can ask which UI
 * objects are under the cursor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

class CustomStandaloneInputModule : StandaloneInputModule
{
    public GameObject GetHovered()
    {
        PointerEventData lastPointerEventData = base.GetLastPointerEventData(kMouseLeftId);

        // The result is null when the module holds no data for the left mouse pointer, and both
        // methods then return null.
        if (lastPointerEventData == null)
        {
            return null;
        }

        return lastPointerEventData.pointerCurrentRaycast.gameObject;
    }

    public List<GameObject> GetAllHovered()
    {
        PointerEventData lastPointerEventData = base.GetLastPointerEventData(kMouseLeftId);

        if (lastPointerEventData == null)
        {
            return null;
        }

        return lastPointerEventData.hovered;
    }
}
