/*
 * Plain data holder for one ranking announcement: total and weekly ranks, current and previous.
 */
using UnityEngine;
using System;

public class RankingAnnounceItem
{
	public DateTime		m_tLastTime;

	public string		countdate;			//!< 集計日.yyyymmdd.
	public int			totalRankNow;		//!< トータル集計での現在順位
	public int			totalRankOld;		//!< トータル集計での前回順位
	public int			periodRankNow;		//!< 週間集計での現在順位
	public int			periodRankOld;		//!< 週間集計での前回順位
}
