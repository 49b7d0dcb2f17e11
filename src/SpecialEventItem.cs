/*
 * Holds one special event from the server's list: its ID, kind, start and end times, and the
 * single-play win and loss bonuses.
 */
using System;
using UnityEngine;

/// <summary>
/// サーバから取得するスペシャルイベント一覧に使用.
/// </summary>
public class SpecialEventItem
{
	public int		m_iEventID;				//!< イベントID
	public int		m_iEventKind;			//!< イベント種別
	public	DateTime	m_tStartTime;			//!< 開始時間
	public	DateTime	m_tEndTime;				//!< 終了時間
	public	double		m_dSinglePlayWin;		//!< 勝利ボーナス
	public	double		m_dSinglePlayLoss;		//!< 敗北ボーナス

	public SpecialEventItem(int eventID, int eventKind, DateTime start, DateTime end)
	{
		// The bonuses are not constructor arguments. They stay 0.0 until SetSinglePlayWin and
		// SetSinglePlayLose are called.
		m_iEventID = eventID;
		m_iEventKind = eventKind;
		m_tStartTime = start;
		m_tEndTime = end;
	}
	
	public int GetEventID()
	{
		return m_iEventID;
	}
	
	public int GetEventKind()
	{
		return m_iEventKind;
	}
	
	public DateTime GetStartTime()
	{
		return m_tStartTime;
	}
	
	public DateTime GetEndTime()
	{
		return m_tEndTime;
	}

	public double GetSinglePlayWin()
	{
		return m_dSinglePlayWin;
	}

	public double GetSinglePlayLoss()
	{
		return m_dSinglePlayLoss;
	}

	public void SetSinglePlayWin(double dValue)
	{
		m_dSinglePlayWin = dValue;
	}

	public void SetSinglePlayLose(double dValue)
	{
		// Writes the loss bonus that GetSinglePlayLoss returns.
		m_dSinglePlayLoss = dValue;
	}
}
