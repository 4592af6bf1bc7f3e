/*
 * Alternates a label between staticString and dynamicString every duration seconds, starting with
 * staticString. OnEnable takes the UILabel on the same object when none is assigned.
 * SetDynamicString changes what the next dynamic turn shows.
 */
using UnityEngine;

public class PingPongText : MonoBehaviour
{
	[SerializeField]
    private UILabel uiLabel;

	private float timer = 0;
	private bool pingPong = false;

	[SerializeField]
	private string dynamicString = string.Empty;
	[SerializeField]
	private string staticString = string.Empty;

    [SerializeField]
    private float duration = 1f;

	void OnEnable()
    {
		if (uiLabel == null && GetComponent<UILabel>() != null)
		{
			uiLabel = GetComponent<UILabel>();
		}
	}

    public void SetDynamicString(string text)
    {
        dynamicString = text;
    }
	void Update()
	{
		timer += Time.deltaTime;

		if (timer > duration)
		{
			if (pingPong)
			{
				pingPong = false;
				uiLabel.text = dynamicString;
				timer = 0f;
			}
			else
			{
				pingPong = true;
				uiLabel.text = staticString;
				timer = 0f;
			}
		}
	}
}
