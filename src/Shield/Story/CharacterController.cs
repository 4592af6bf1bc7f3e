/*
 * Coordinates the three story character slots. Create and CharacterDestory convert the position
 * string to a slot and forward to that slot's CharacterStruct with the shared endevent. Effect
 * handles attack moves, which animate the attacker, highlight it and point the hit effect at the
 * opposite slot. It also handles afterimages: semi-transparent looping copies of a portrait, kept
 * in afterImageObject by slot. A slot's afterimage is destroyed before that slot is created,
 * removed or given a new afterimage, so the dictionary holds at most one per slot.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Shield.InGame.Character;
using Shield.InGame;

namespace Shield.Story
{
    public class CharacterController : MonoBehaviour
    {
        [SerializeField]
        CharacterStruct leftCharacter;
        [SerializeField]
        CharacterStruct centerCharacter;
        [SerializeField]
        CharacterStruct rightCharacter;
        [SerializeField]
        GameObject effectPrefab;
        [SerializeField]
        GameObject hitEffect;
        
        public Action endevent;  

        /// <summary>
        /// Holds at most one afterimage GameObject per slot, each created by the "Start" effect.
        /// </summary>
        Dictionary<CharacterPosition, GameObject> afterImageObject = new Dictionary<CharacterPosition, GameObject>();

        public void Create(CharacterCraete characterCreate)
        {
            CharacterPosition value = StringToEnumConverter.Convert<CharacterPosition>(characterCreate.position);
            // Clearing the slot's afterimage first keeps the copy of the previous portrait from
            // showing over the new character.
            AfterImageActiveCheck(value);

            switch (value)
            {
                case CharacterPosition.Left:
                    leftCharacter.Initialize(characterCreate, endevent);
                    break;
                case CharacterPosition.Center:
                    centerCharacter.Initialize(characterCreate, endevent);
                    break;
                case CharacterPosition.Right:
                    rightCharacter.Initialize(characterCreate , endevent );
                    break;
            }
        }

        public void CharacterDestory(CharacterDestroy characterDestory)
        {
            CharacterPosition value = StringToEnumConverter.Convert<CharacterPosition>(characterDestory.position);
            AfterImageActiveCheck(value);
            switch (value)
            {
                case CharacterPosition.Left:
                    leftCharacter.CharacterDestroy(characterDestory, endevent);
                    break;
                case CharacterPosition.Center:
                    centerCharacter.CharacterDestroy(characterDestory, endevent);
                    break;
                case CharacterPosition.Right:
                    rightCharacter.CharacterDestroy(characterDestory, endevent);
                    break;
            }
        }

        private void AfterImageActiveCheck(CharacterPosition characterposition)
        {
            if (afterImageObject.ContainsKey(characterposition)) 
            {
                Destroy(afterImageObject[characterposition]);
                afterImageObject.Remove(characterposition);
            }
        }

        public void Effect(CharacterEffect characterEffect)
        {
            CharacterPosition value = StringToEnumConverter.Convert<CharacterPosition>(characterEffect.position);

            // Effect strings are matched by substring in the order Attack, Start, End; any other
            // string just reports completion.
            if (characterEffect.effect.Contains("Attack"))
            {
                // The hit effect is spawned under hitEffect. Only Left and Right attack, and
                // hitEffect is placed 300 units toward the opposite side: a left attacker puts it
                // at (300, 0, 0) over the right character. A Center attack spawns the effect and
                // plays the sound but moves nothing. This branch never calls endevent.
                GameObject effectobject = NGUITools.AddChild(hitEffect, effectPrefab);
                effectobject.SetActive(true);

                switch (value)
                {
                    case CharacterPosition.Left:
                        hitEffect.transform.localPosition = Vector3.right * 300;
                        CharacterMoving(leftCharacter, value);
                        SelectCharacter(value);
                        HitEffect(rightCharacter);
                        break;
                    case CharacterPosition.Right:
                        hitEffect.transform.localPosition = Vector3.left * 300;
                        CharacterMoving(rightCharacter, value);
                        SelectCharacter(value);
                        HitEffect(leftCharacter);
                        break;
                }
                SoundManager.Instance.SoundEffectPlay("sound/SE_9003", false);
            }
            else if(characterEffect.effect.Contains("Start"))
            {
                // Removing the old afterimage first also keeps the dictionary Add below from
                // throwing on a duplicate key.
                AfterImageActiveCheck(value);
                GameObject image = null;

                switch (value)
                {
                    case CharacterPosition.Left:
                        image = NGUITools.AddChild(leftCharacter.gameObject, leftCharacter.characterImage.gameObject);
                        image.transform.localPosition = leftCharacter.characterImage.gameObject.transform.localPosition;
                        break;
                    case CharacterPosition.Center:
                        image = NGUITools.AddChild(centerCharacter.gameObject, centerCharacter.characterImage.gameObject);
                        image.transform.localPosition = centerCharacter.characterImage.gameObject.transform.localPosition;
                        break;
                    case CharacterPosition.Right:
                        image = NGUITools.AddChild(rightCharacter.gameObject, rightCharacter.characterImage.gameObject);
                        image.transform.localPosition = rightCharacter.characterImage.gameObject.transform.localPosition;
                        break;
                }


                // The clone is drawn at 30% alpha and depth 33, above the 31 and 30 that
                // EnableCharacter and DisableCharacter give the portraits. It pulses between 1.0
                // and 1.2 scale every 0.4 seconds.
                image.GetComponent<UIWidget>().color = new Color(1, 1, 1, 0.3f);
                image.GetComponent<UIWidget>().depth = 33;

                TweenScale tween = image.AddComponent<TweenScale>();
                tween.duration = 0.4f;
                tween.from = Vector3.one * 1.0f;
                tween.to = Vector3.one * 1.2f;
                tween.style = UITweener.Style.Loop;

                afterImageObject.Add(value, image);
                endevent();
            }
            else if (characterEffect.effect.Contains("End"))
            {
                AfterImageActiveCheck(value);
                endevent();
            }
            else
            {
                endevent();
            }
        }

        public void CharacterMoving(CharacterStruct characterStruct, CharacterPosition characterPosition)
        {
            characterStruct.GetComponent<Animator>().enabled = true;
            // Plays the animator state named after the position, such as "Left", from its start on
            // any layer.
            characterStruct.GetComponent<Animator>().Play(characterPosition.ToString(), -1, 0f);
        }

        public void SelectCharacter(CharacterPosition characterPosition)
        {
            switch (characterPosition)
            {
                case CharacterPosition.Left:
                    leftCharacter.EnableCharacter();
                    rightCharacter.DisableCharacter();
                    break;
                case CharacterPosition.Right:
                    leftCharacter.DisableCharacter();
                    rightCharacter.EnableCharacter();
                    break;
            }
        }

        public void HitEffect(CharacterStruct characterStruct)
        {
            // Resets the target's colour tween and sets hitEffect's EnableObjectList to that
            // portrait. EnableObjectList reads the list in OnEnable, so it takes effect the next
            // time hitEffect is enabled.
            characterStruct.characterImage.GetComponent<TweenColor>().tweenFactor = 0;            
            hitEffect.GetComponent<EnableObjectList>().objectList = new GameObject[1];
            hitEffect.GetComponent<EnableObjectList>().objectList[0] = characterStruct.characterImage.gameObject;
        }
    }
}
