
/*
 * Runs the gacha screen's three tabs. A GachaMode value is used both as an index into womenList,
 * viewList, gachaButtonList and tabList and, through its name, to match object names. Those lists
 * must therefore follow the enum order and names. InitGachaInfo sets the starting tab and wires
 * the toggles. ShowGachaInfo cross-fades from previousTab to the new tab and slides the buttons.
 * Update respawns the speech bubble and counts down the time-gacha timer, which OnEnable seeds
 * from the account's next time-gacha date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UniRx;


namespace Shield.Gacha
{
	public class GachaUI : MonoBehaviour
	{
		/// <summary>
		/// Used both as the wait Update needs before respawning a bubble and as the bubble's own
		/// startDelay.
		/// </summary>
		const float SPEECH_DELAY = 2f;

		[SerializeField]
		List<GameObject> womenList;
		[SerializeField]
		List<GameObject> tabList;
		[SerializeField]
		List<GameObject> viewList;
		[SerializeField]
		List<GameObject> gachaButtonList;
		[SerializeField]
		Transform womanSpeech;
		[SerializeField]
		Vector3 buttonBasePosition = new Vector3( 0, -300, 0 );

		public GachaMode currentTab { get; private set; }
		GachaMode previousTab;

		float speechTime = 0f;
		ReactiveProperty<DateTime> rxExpectedNextTimeGachaDate;
		double leftTimeToTimeGacha;

		[SerializeField]
		UILabel timeGachaLeftTimeLabel;
		[SerializeField]
		UILabel[] timeLabels;
		GachaSpeech speechBubble = null;

		void OnEnable()
		{
			rxExpectedNextTimeGachaDate = AccountManager.Instance.Account.expectedNextTimeGachaDate.ToReactiveProperty();
			// Each new date becomes seconds remaining; a date 90 seconds ahead gives 90. Update
			// then counts this down locally, and OnDisable disposes the property.
			rxExpectedNextTimeGachaDate.Subscribe( expectedDate =>
			{
				var leftTimeSpan = expectedDate - DateTime.Now;
				leftTimeToTimeGacha = leftTimeSpan.TotalSeconds;

				if( leftTimeToTimeGacha > 0 )
				{
					timeGachaLeftTimeLabel.gameObject.SetActive( true );
				}
				else
				{
					timeGachaLeftTimeLabel.gameObject.SetActive( false );
				}
			} );
		}

		void OnDisable()
		{
			rxExpectedNextTimeGachaDate.Dispose();
		}

		void Update()
		{
			// A new bubble is made only when none exists and more than 2 seconds have passed.
			// While a bubble exists the timer keeps growing, so a replacement follows on the first
			// frame after the bubble is gone.
			if( speechBubble == null 
			   && speechTime > SPEECH_DELAY )
			{
				CreateDelayedSpeechObject();
				speechTime = 0f;
			}
			else
				speechTime += Time.deltaTime;

			if( currentTab == GachaMode.Time )
			{
				if( leftTimeToTimeGacha > 0 )
				{
					timeLabels[0].gameObject.SetActive( false );
					timeLabels[1].gameObject.SetActive( false );
					timeGachaLeftTimeLabel.gameObject.SetActive( true );

					// Unscaled time keeps the countdown running when Time.timeScale changes.
					leftTimeToTimeGacha -= Time.unscaledDeltaTime;
					DrawTime();
				}
				else
				{
					timeLabels[0].gameObject.SetActive( true );
					timeLabels[1].gameObject.SetActive( true );
					timeGachaLeftTimeLabel.gameObject.SetActive( false );
				}
			}
		}

		void DrawTime()
		{
			if( timeGachaLeftTimeLabel != null )
			{
				// Hours appear only when nonzero: 3725 seconds shows "01:02:05", while 125 seconds
				// shows "02:05".
				var span = TimeSpan.FromSeconds( leftTimeToTimeGacha );
				timeGachaLeftTimeLabel.text = (span.Hours > 0) ?    string.Format( "{0:00}", span.Hours  ) + ":" : string.Empty;
				timeGachaLeftTimeLabel.text += string.Format( "{0:00}", span.Minutes ) + ":" + string.Format( "{0:00}", span.Seconds );
			}
		}

		public void InitGachaInfo(GachaMode startMode = GachaMode.Premium)
		{
			Debug.Log("InitGachaInfo()");

			currentTab = startMode;
			// previousTab starts equal to currentTab, so a later ShowGachaInfo for the same tab
			// does nothing.
			previousTab = currentTab;

			foreach( var go in womenList )
			{
				if( currentTab.ToString() == go.name )
				{
					TweenAlpha( go, 0f, 1f, 0.1f );
				}
				else
				{
					TweenAlpha( go, 1f, 0f, 0.1f );
				}
			}
			
			foreach (var obj in viewList)
			{
				obj.GetComponent<UIButton>().tweenTarget = obj.transform.GetChild(0).gameObject;
				if (currentTab.ToString() == obj.name)
				{
					TweenAlpha( obj, 0f, 1f, 0.1f );
				}
				else
				{
					TweenAlpha( obj, 1f, 0f, 0.1f );
				}
			}

			for ( int i = 0; i < gachaButtonList.Count; i++ )
			{
				// The selected tab's button slides up from buttonBasePosition to zero and its
				// toggle is turned on; every other button slides down and its toggle is turned
				// off.
				if (i == ( int )currentTab)
				{
					TweenPosition( gachaButtonList[i], buttonBasePosition, Vector3.zero, 0.7f );
					tabList[i].GetComponent<UIToggle>().value = true;
				}
				else
				{
					TweenPosition( gachaButtonList[i], Vector3.zero, buttonBasePosition, 0.7f );
					tabList[i].GetComponent<UIToggle>().value = false;
				}
			}

			// Each toggle passes its own tab object to OnTabButton when its value changes.
			tabList[0].GetComponent<UIToggle>().onChange.Add (new EventDelegate (() => {OnTabButton (tabList[0]);}));
			tabList[1].GetComponent<UIToggle>().onChange.Add (new EventDelegate (() => {OnTabButton (tabList[1]);}));
			tabList[2].GetComponent<UIToggle>().onChange.Add (new EventDelegate (() => {OnTabButton (tabList[2]);}));
		}

		public void OnTabButton(GameObject obj)
		{
			// The parse ignores case and throws if the object's name is not a GachaMode member.
			currentTab = (GachaMode)Enum.Parse(typeof(GachaMode), obj.name, true);

			SoundManager.Instance.OKSoundPlay();
			ShowGachaInfo(currentTab);
		}

		/// <summary>
		/// 이전화면과 같은화면일 경우 예외처리로 실행 X
		/// </summary>
		public void ShowGachaInfo(GachaMode gacheMode)
		{
            currentTab = gacheMode;

            // currentTab is updated before this check, so picking the tab already shown leaves
            // both fields equal and skips all tweens.
            if ( currentTab == previousTab )
            {
                return;
            }

            Debug.Log("ShowGachaInfo() : " + currentTab + " / previousTab : " + previousTab);
			ShowViewImage( currentTab );
			CreateDelayedSpeechObject();
			// The old tab fades and slides out while the new one fades and slides in over 0.7
			// seconds. previousTab is set last so the next switch fades from this tab.
			TweenAlpha( womenList[ ( int )previousTab ], 1f, 0f, 0.7f );
			TweenAlpha( womenList[ ( int )currentTab ], 0f, 1f, 0.7f );
			TweenAlpha( viewList[ ( int )previousTab ], 1f, 0f, 0.7f );
			TweenAlpha( viewList[ ( int )currentTab ], 0f, 1f, 0.7f );
			viewList[ ( int )currentTab ].GetComponent<UIButton>().tweenTarget = viewList[ ( int )currentTab ].transform.GetChild( 0 ).gameObject;
			TweenPosition( gachaButtonList[ ( int )previousTab ], Vector3.zero, buttonBasePosition, 0.7f );
			TweenPosition( gachaButtonList[ ( int )currentTab ], buttonBasePosition, Vector3.zero, 0.7f );
			previousTab = currentTab;
		}

		public void CreateSpeechObject()
		{
			if( speechBubble != null )
			{
				// DestroyImmediate removes the old bubble before the new one is added, so only one
				// bubble is ever a child of womanSpeech.
				DestroyImmediate( speechBubble.gameObject );
			}
			
			speechBubble = NGUITools.AddChild(womanSpeech.gameObject, ObjectLoader.Load("Prefabs/UI/GachaSpeech", false) as GameObject ).GetComponent<GachaSpeech>();
			speechBubble.SetLine(currentTab);
		}

		public void CreateDelayedSpeechObject()
		{
			if( speechBubble != null )
			{
				DestroyImmediate( speechBubble.gameObject );
			}
			
			speechBubble = NGUITools.AddChild(womanSpeech.gameObject, ObjectLoader.Load("Prefabs/UI/GachaSpeech", false) as GameObject ).GetComponent<GachaSpeech>();
			// This variant differs from CreateSpeechObject only by giving the bubble a start delay
			// of SPEECH_DELAY.
			speechBubble.startDelay = SPEECH_DELAY;
			speechBubble.SetLine(currentTab);
		}

		void ShowViewImage(GachaMode mode)
		{
			foreach ( var obj in viewList )
			{
				obj.SetActive( string.Equals( mode.ToString(), obj.name ) );
			}        
		}

		void TweenAlpha(GameObject obj, float from, float to, float duration = 0.7f)
		{
			// The object is activated so the tween can play, and it is deactivated at the end only
			// when the target alpha is 0. Values are set after ResetToBeginning, and SetOnFinished
			// replaces any earlier finish callback on that tween.
			obj.SetActive( true );
			var alpha = obj.GetComponent<TweenAlpha>();
			alpha.ResetToBeginning();
			alpha.from = from;
			alpha.to = to;
			alpha.duration = duration;
			alpha.PlayForward();
			alpha.SetOnFinished( new EventDelegate( () => { obj.SetActive( to != 0 ); } ) );
		}

		void TweenPosition( GameObject obj, Vector3 from, Vector3 to, float duration = 0.7f )
		{
			// Unlike TweenAlpha, this leaves the object's active state alone.
			var pos = obj.GetComponent<TweenPosition>();
			pos.ResetToBeginning();
			pos.from = from;
			pos.to = to;
			pos.duration = duration;
			pos.PlayForward();
		}
	}
}
