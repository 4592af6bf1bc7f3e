/*
 * Darkens the screen around a rectangular hole using four panels, with targetRect framing the
 * hole. Init takes the hole's centre in 1920x1080 coordinates with the origin at the bottom-left.
 * It converts that centre to centred local space and sizes each panel so its edge meets the hole.
 * Zero size means the top panel covers everything. The BoxCollider is switched by IgnoreTouch.
 */
using UnityEngine;

public class BackBoard : MonoBehaviour {
	[SerializeField]
	GameObject top;
	[SerializeField]
	GameObject bottom;
	[SerializeField]
	GameObject left;
	[SerializeField]
	GameObject right;
	[SerializeField]
	GameObject targetRect;
	public bool ignoreTouch;
	/// <summary>
	/// Reference size of the screen. Awake changes the height on tablets.
	/// </summary>
	int resolution_width = 1920;
	int resolution_height = 1080;
	public Vector3 highlightPosition = Vector3.zero;

	void Awake()
	{
	    ignoreTouch = false;
		IgnoreTouch(ignoreTouch);
		SetAlpha(1);
		Init(Vector3.zero, 0, 0);

        if (DeviceSettings.IsTablet)
        {
            // Example: 1920 / 16 * 12 = 1440, a 4:3 height, which puts the top and bottom panels
            // at +720 and -720.
            resolution_height = resolution_width / 16 * 12;

            top.transform.localPosition = Vector3.up * (resolution_height / 2f);
            bottom.transform.localPosition = Vector3.down * (resolution_height / 2f);
        }
	}

	/// <summary>
	/// A zero width or height means no hole: the top panel is stretched to the full reference size
	/// and the other panels and the frame are hidden.
	/// </summary>
	public void Init(Vector3 pos, int width, int height)
	{
		highlightPosition = pos;

		if(width == 0 || height == 0)
		{
			top.GetComponent<UI2DSprite>().width = resolution_width;
			top.GetComponent<UI2DSprite>().height = resolution_height;

			bottom.SetActive(false);
			left.SetActive(false);
			right.SetActive(false);
			targetRect.SetActive(false);

			return;
		}

		top.SetActive(true);
		bottom.SetActive(true);
		left.SetActive(true);
		right.SetActive(true);
		targetRect.SetActive(true);

        // Only this rect's width and height are read below, as the hole size.
        var rect = new Rect((int)(pos.x - (width / 2)), (int)(pos.y - (height / 2)), width, height);

        // Subtracting half the reference size moves the origin to the centre. Example: pos (960,
        // 540) puts the frame at (0, 0).
        targetRect.transform.localPosition = new Vector3(pos.x - 960, pos.y - 540, 0);

        // Adds 32 to each dimension, that is 16 on every side, so the frame border sits around the
        // hole.
        targetRect.GetComponent<UI2DSprite>().width =(int)rect.width + 32;
		targetRect.GetComponent<UI2DSprite>().height = (int)rect.height + 32;
		
		// Example with the top panel at y 720, frame at y 0 and height 200: |0 - 720 + 100| = 620.
		top.GetComponent<UI2DSprite>().height = Mathf.Abs((int)(targetRect.transform.localPosition.y - top.transform.localPosition.y + (rect.height / 2)));
		bottom.GetComponent<UI2DSprite>().height = Mathf.Abs((int)(targetRect.transform.localPosition.y - bottom.transform.localPosition.y - (rect.height / 2)));
		left.GetComponent<UI2DSprite>().width = Mathf.Abs((int)(targetRect.transform.localPosition.x - left.transform.localPosition.x - (rect.width / 2)));
		right.GetComponent<UI2DSprite>().width = Mathf.Abs((int)(targetRect.transform.localPosition.x - right.transform.localPosition.x + (rect.width / 2)));

        // The side panels only span the hole's height and are re-centred on its y, so they fill
        // the gap between top and bottom.
        left.GetComponent<UI2DSprite>().height = (int)rect.height;
		right.GetComponent<UI2DSprite>().height = (int)rect.height;

		left.transform.localPosition = new Vector3(left.transform.localPosition.x, targetRect.transform.localPosition.y, left.transform.localPosition.z);
		right.transform.localPosition = new Vector3(right.transform.localPosition.x, targetRect.transform.localPosition.y, right.transform.localPosition.z);
	}

	public void SetAlpha(float alpha)
	{
		// A zero alpha is replaced by 0.01, so the panels never reach exactly zero. Zero also
		// hides the frame.
		top.GetComponent<UI2DSprite>().alpha = (alpha == 0) ? 0.01f : alpha;
		bottom.GetComponent<UI2DSprite>().alpha = (alpha == 0) ? 0.01f : alpha;
		left.GetComponent<UI2DSprite>().alpha = (alpha == 0) ? 0.01f : alpha;
		right.GetComponent<UI2DSprite>().alpha = (alpha == 0) ? 0.01f : alpha;

		if(alpha == 0)
		{
			targetRect.SetActive (false);
		}
	}

	/// <summary>
	/// The collider is enabled when the argument is true and disabled when it is false. Awake
	/// passes false.
	/// </summary>
	public void IgnoreTouch(bool ignore)
	{
		ignoreTouch = ignore;
		GetComponent<BoxCollider>().enabled = ignoreTouch;
	}
}
