/*
 * Declares SetData, which takes a login bonus list response and the user's login bonus.
 */
using UnityEngine;

public interface IBonusReward
{
	void SetData(CGetLoginBonusListResponse loginBonusList,CGetUserLoginBonus userloginBonus);
}
