/*
 * Declares one call that receives the current skill turn count as an int.
 */
using UnityEngine;

public interface UpdateTurnValue
{
	void SetSkillTurnGauge(int currentSkillTurn);
}
