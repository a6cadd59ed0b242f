/*
 * Cycles a SpriteRenderer's or UI Image's colour through a list of colour keys. It blends from
 * each key to the next over that key's time and wraps at the end. In world mode (UseImage false)
 * its trigger also reports the player entering or leaving as PlayerEnteredCircle and
 * PlayerLeftCircle.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopModulate : MonoBehaviour
{
	[SerializeField]
	public FlashPoint[] ColorCycles = new FlashPoint[0];
    public bool UseImage;

    [SerializeField]
	int currentIndex = 0;

	[SerializeField]
	float elapsedTime = 0;

    SpriteRenderer sr;
    Image image;

	private void Start()
	{
        if (!UseImage)
            sr = GetComponent<SpriteRenderer>();
        else
            image = GetComponent<Image>();
	}

	void Update()
	{
		// Needs at least two keys to blend between; with fewer, the colour is left as it is.
		if (ColorCycles.Length < 2) return;

		elapsedTime += Time.deltaTime;
		// A loop rather than an if, so one long frame can pass several keys; times 1 and 1 with
		// 2.5 elapsed step twice and leave 0.5 on the first key.
		while (elapsedTime > ColorCycles[currentIndex].time)
		{
			elapsedTime -= ColorCycles[currentIndex].time;
			currentIndex = (currentIndex + 1) % ColorCycles.Length;
		}

		int otherColorIndex = (currentIndex + 1) % ColorCycles.Length;
		// t goes from 0 to 1 across the current key's time, and the last key blends back to the
		// first.
		float t = elapsedTime / ColorCycles[currentIndex].time;
        if (!UseImage)
            sr.color = ColorCycles[currentIndex].Color.Lerp(ColorCycles[otherColorIndex].Color, t);
        else
            image.color = ColorCycles[currentIndex].Color.Lerp(ColorCycles[otherColorIndex].Color, t);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!UseImage && collision.tag == "Player")
            EventManager.RaiseEvent("PlayerEnteredCircle", null);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!UseImage && collision.tag == "Player")
            EventManager.RaiseEvent("PlayerLeftCircle", null);
    }

    [System.Serializable]
	public struct FlashPoint
	{
		[SerializeField]
		public Color Color;
		[SerializeField]
		public float time;
	}
}
