/*
 * Plays directional blackout wipes. Create turns the effect's direction and wipe strings into
 * enums, BlackOutEffectExcute picks the tween object for that direction, and TweenPlay scales it
 * forward for a wipe in or backward for a wipe out. previousEvent links a wipe in to the wipe out
 * that follows it. DisableObject reads CrruentWipeValue, hides the object after a wipe out, and
 * calls endevent to end the step.
 */
using UnityEngine;
using System;

namespace Shield.Story
{
    public class BlackOutController : MonoBehaviour
    {
        [SerializeField]
        GameObject LeftTween;
        [SerializeField]
        GameObject RightTween;
        [SerializeField]
        GameObject UpTween;
        [SerializeField]
        GameObject DownTween;
        [SerializeField]
        GameObject LeftUpTween;
        [SerializeField]
        GameObject LeftDownTween;
        [SerializeField]
        GameObject RightUpTween;
        [SerializeField]
        GameObject RightDownTween;

        public Action endevent;
        public Wipe CrruentWipeValue;
        public GameObject previousEvent;

        public void Create(BlackOutEffect blackOutEffect)
        {
            BlackOutEffectDirection value =  StringToEnumConverter.Convert<Story.BlackOutEffectDirection>(blackOutEffect.effectDirection);

            // Any wipe string containing "In" is a wipe in; every other value counts as a wipe
            // out.
            if (blackOutEffect.wipe.Contains("In")) 
            {
                BlackOutEffectExcute(value, Wipe.In);
                CrruentWipeValue = Wipe.In;
            }
            else
            {
                BlackOutEffectExcute(value, Wipe.Out);
                CrruentWipeValue = Wipe.Out;
            }
        }

       public void DisableObject(GameObject gameobject)
        {
            // After a wipe in, the cover stays active and keeps the screen dark; only a finished
            // wipe out is hidden.
            if (CrruentWipeValue == Wipe.Out)
            {
                gameobject.SetActive(false);
            }
            endevent();
        }

        public void BlackOutEffectExcute(BlackOutEffectDirection blackOutEffectDiretion, Wipe wipe)
        {
            switch (blackOutEffectDiretion)
            {
                case BlackOutEffectDirection.Left:
                    TweenPlay(LeftTween, wipe);
                    break;
                case BlackOutEffectDirection.Right:
                    TweenPlay(RightTween, wipe);
                    break;
                case BlackOutEffectDirection.Up:
                    TweenPlay(UpTween, wipe);
                    break;
                case BlackOutEffectDirection.Down:
                    TweenPlay(DownTween, wipe);
                    break;
                // Diagonal wipes use two objects: a LeftUp wipe in scales LeftUpTween, while the
                // wipe out scales LeftDownTween instead. RightUp uses RightUpTween and
                // RightDownTween the same way.
                case BlackOutEffectDirection.LeftUp:
                    if (wipe == Wipe.In) 
                    {
                        TweenPlay(LeftUpTween, wipe);
                    }
                    else
                    {
                        TweenPlay(LeftDownTween, wipe);
                    }
                    break;
                case BlackOutEffectDirection.RightUp:
                    if (wipe == Wipe.In)
                    {
                        TweenPlay(RightUpTween, wipe);
                    }
                    else
                    {
                        TweenPlay(RightDownTween, wipe);
                    }
                    break;
            }
        }

        public void TweenPlay(GameObject tweenObject, Wipe wipe)
        {
            tweenObject.SetActive(true);
            if (wipe == Wipe.In) 
            {
                previousEvent = tweenObject;
                tweenObject.GetComponent<TweenScale>().PlayForward();
            }
            else
            {
                // The object left active by the last wipe in is hidden before the wipe out, unless
                // it is the same object, which then reverses in place. After a LeftUp wipe in, for
                // example, LeftUpTween is hidden while LeftDownTween plays.
                if(previousEvent != null)
                {
                    if (previousEvent != tweenObject) previousEvent.SetActive(false);
                    previousEvent = null;
                }                
                // Jumping to tweenFactor 1 makes the reverse start from the fully scaled state.
                tweenObject.GetComponent<TweenScale>().tweenFactor = 1;
                tweenObject.GetComponent<TweenScale>().PlayReverse();
            }
        }
    }
}
