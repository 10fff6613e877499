using UnityEngine;

/// <summary>
/// What coins fly to (see cGameManager.GetCoinMagnet): the llama, or the Clamburglar while it steals
/// </summary>
public interface ICoinMagnet
{
	float GetMagnetRadius();
	float GetMagnetStrength();
	Vector3 GetMagnetPosition();
	bool IsPlayer();
}
