using UnityEngine;

/// <summary>
/// ワーカー: the maid who builds the facilities of the map editor.
/// </summary>
public class maid : CharaBaseClass
{
	/// <summary>
	/// Put down by the player at vPos: the worker falls onto pos and goes on with its job.
	/// </summary>
	public void InitWorkerFallState(Vector3 vPos, FacilityBlockPos pos)
	{
		InitFallState(vPos, pos);
	}
}
