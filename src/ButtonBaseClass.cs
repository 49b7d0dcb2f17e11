using UnityEngine;

/// <summary>
/// The base of the menus' item buttons: the button's model (the child "Model") turns round its Y
/// axis while the button is shown.
/// </summary>
public class ButtonBaseClass : MonoBehaviour
{
	private const float	TURN_SPEED = 90.0f;		// 一秒の回転角度

	/// <summary>
	/// Turns the model one frame's step, 360 degrees a turn.
	/// </summary>
	protected void _Update()
	{
		Transform pModel = transform.FindChild( "Model" );
		Vector3 vAngle = pModel.localEulerAngles;
		vAngle.y = ( vAngle.y + TURN_SPEED * Time.deltaTime ) % 360.0f;
		pModel.localEulerAngles = vAngle;
	}
}
