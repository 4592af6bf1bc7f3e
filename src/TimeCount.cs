/*
 * Counts the break-skill timer down in unscaled time and shows it as seconds:hundredths. At zero
 * with no voice name, it fires endBreakSkill and removes itself. Otherwise, on the first frame at
 * zero, it calls ButtonActiveFalse on whichever break-skill component sits on the
 * "BreakSkill(Clone)" object and starts the voice clip. It then waits for voice playback to stop
 * before firing endBreakSkill and removing itself.
 */
using UnityEngine;
using Shield;
using Shield.EnumSet;

public class TimeCount : MonoBehaviour {

    public delegate void EndBreakSkill();

	public float second;
    public UILabel TimeVIewer;
    public TimeValue timevalue;

	public EndBreakSkill endBreakSkill;

	private float soundLength;
	private bool voicePlay;

	public string skillVoiceName;

	// Use this for initialization
	void Start () {
		timevalue = new TimeValue();
		soundLength = 0.0f;
		voicePlay = false;

        CalculateTime(second);
        TimePrint(timevalue);
	}
	
	// Update is called once per frame
	void Update () {
        if (0 < second) {
			second -= Time.unscaledDeltaTime;
            
			if (0 > second) {
                second = 0;
            }
            CalculateTime(second);
            TimePrint(timevalue);
        }
        else if(string.IsNullOrEmpty(skillVoiceName))
        {
            endBreakSkill();
			// Removes only this component, so endBreakSkill is not fired again on later frames.
			Destroy(this);
        }
		else if(!voicePlay)
		{
			//타입캐스팅을 일이 귀찮으니 그 바로 위 상위였던 gameobject를 찾아서 처리.
			GameObject canvasObject = GameObject.Find("BreakSkill(Clone)");
			if(null != canvasObject.GetComponent<BreakSkill>())
			{
				canvasObject.GetComponent<BreakSkill>().ButtonActiveFalse();
			}
			else if(null != canvasObject.GetComponent<Shield.Test.TestBreakSkill>())
			{
				canvasObject.GetComponent<Shield.Test.TestBreakSkill>().ButtonActiveFalse();
			}
            
			AudioClip clip= ObjectLoader.Load<AudioClip>("voicesound/" + skillVoiceName);
            voicePlay = true;
            // voicePlay is already set, so a missing clip still moves on to the playback check
            // next frame.
            if (null != clip)
            {
                soundLength = clip.length;
                SoundManager.Instance.VoiceSoundEffectPlay(clip);
            }
		}
		else if(!SoundManager.Instance.SoundPlayCheck(SoundType.VoiceSE))
		{
            endBreakSkill();
            Destroy(this);
        }
    }

    public void CalculateTime(float sec) {
        timevalue.second = (int)sec;
        // For example, 1.25 gives second 1 and ms 25, printed "1:25"; TimePrint pads hundredths
        // below 10, so 5 prints "1:05".
        timevalue.ms = (int)((sec - timevalue.second) * 100);
    }

    public void TimePrint(TimeValue timeval) {
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        str.Append(timeval.second);
        str.Append(":");
        if (timeval.ms < 10) str.Append(0);
        str.Append(timeval.ms);
        TimeVIewer.text = str.ToString();
    }
}
