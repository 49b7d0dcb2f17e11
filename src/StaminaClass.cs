/*
 * Holds a stamina count and its last time as text, defaulting to three and empty.
 */
using UnityEngine;
using System;

public class StaminaClass{

	public int staminaNum; //スタミナ数
	public String m_tLastTime; //ついた時間
	
	public StaminaClass()
	{
		staminaNum 	= 3;
		m_tLastTime = string.Empty;
	}
	public StaminaClass(int iNum, String lastTime){
		staminaNum = iNum;
		m_tLastTime = lastTime;
	}
}
