/*
 * Declares a controller that Init sets up with a UI root, a character list, a card template, a
 * touch screen and a result delegate, plus five parameterless staging steps.
 */
using System.Collections.Generic;
using Shield.Gacha;
using UnityEngine;

public interface IGachaController
{
	void Init(GameObject uiRoot, List<CharacterInventoryItem> gachaCharacters, GameObject cardTemplate, GameObject touchScreen, GachaEffector.ResultCall resultDelegate);

	void Jump();

	void Cloud();

	void Line();

	void Building();

	void MakeGate();
}
