/*
 * Finds the child objects named background and text on Awake and caches their RectTransform and
 * TextMeshProUGUI.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Tooltip2 : MonoBehaviour
{

    private TextMeshProUGUI tooltipText;
    private RectTransform backgroundRectTransform;

    private void Awake()
    {
        backgroundRectTransform = transform.Find("background").GetComponent<RectTransform>();
        tooltipText = transform.Find("text").GetComponent<TextMeshProUGUI>();
    }
}
