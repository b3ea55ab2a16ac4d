/*
 * Tracks a streak of daily rewards kept in PlayerPrefs. Load reads the first and last open times,
 * the reward day and the session count, increments the session, then decides whether a reward is
 * due. Claim advances the day and writes every value back, so nothing new is saved until a reward
 * is claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DailyRewardManager : Singleton<DailyRewardManager> {
	private int _dayOfReward;
	private long _lastOpen = -1;
	private long _firstOpen = -1;
	private long session;
	private bool _hasReward;

	[SerializeField] private List<DailyRewardInfo> dailyInfos = new List<DailyRewardInfo>(10);

	public bool HasReward
	{
		get {
			return _hasReward;
		}
	}

	public int DayOfReward
	{
		get
		{
			return _dayOfReward;
		}
	}

	public long CurrentSession
	{
		get
		{
			return session;
		}
	}

	public List<DailyRewardInfo> GetDailyInfos()
	{
		return dailyInfos;
	}

	private bool CheckingUpdateForNewSession()
	{
		if (dailyInfos == null)
			return false;
		
		if (dailyInfos.Count <= 0)
			return false;

		// -1 means never opened, so the first launch starts both times now and grants a reward.
		if (_lastOpen == -1) {
			_lastOpen = DateTime.Now.ToBinary (); 
			_firstOpen = DateTime.Now.ToBinary ();
			return true;
		} else {
			DateTime last = DateTime.FromBinary (_lastOpen);
			DateTime first = DateTime.FromBinary (_firstOpen);

			if (dailyInfos.Count > 0) {
				// The streak window closes after dailyInfos.Count days; with 7 rewards, 7 days
				// after the first open gives no reward.
				if ((DateTime.Now - first).Days >= dailyInfos.Count)
					return false;
			}

			// Covers 1 January after a 31 December visit, where comparing DayOfYear alone would
			// miss consecutive days.
			if (DateTime.Now.Year > last.Year) {
				if (DateTime.Now.DayOfYear == 1 && DateTime.Now.Date.AddDays (-1) == last.Date) {
					_lastOpen = DateTime.Now.ToBinary ();
					return true;
				} 
			}

			if (DateTime.Now.Year == last.Year) {
				if (DateTime.Now.DayOfYear > last.DayOfYear) {
					if (DateTime.Now.DayOfYear - last.DayOfYear == 1) {
						_lastOpen = DateTime.Now.ToBinary ();
						return true;
					}
				}
			}
		}

		// Reopening on the same day, or after a gap, moves the first open time to now.
		_firstOpen = DateTime.Now.ToBinary ();
		return false;
	}

	public void Load()
	{
		_lastOpen = GetValue ("lastOpen");
		_firstOpen = GetValue ("firstOpen");
		_dayOfReward = PlayerPrefs.GetInt ("dayOfReward", 0);

		session = GetValue ("session");
		if (session < 0)
			session = 0;

		// Stops the counter at Int64.MaxValue instead of incrementing past it.
		if (session < Int64.MaxValue) {
			session++;
		}

		_hasReward = CheckingUpdateForNewSession ();
	}

	public void Claim()
	{
		_dayOfReward++;
		// Keeps the day a valid index; with 5 rewards it stays at 4.
		_dayOfReward = Math.Min (_dayOfReward, dailyInfos.Count - 1);
		_hasReward = false;

		SetValue ("lastOpen", _lastOpen);
		SetValue ("firstOpen", _firstOpen);
		PlayerPrefs.SetInt ("dayOfReward", _dayOfReward);
		SetValue ("session", session);
	}

	private long GetValue(string key)
	{
		long output = 0;
		// A missing key reads as -1; text that fails to parse gives 0.
		Int64.TryParse (PlayerPrefs.GetString (key, "-1"), out output);
		return output;
	}

	private void SetValue(string key, long value)
	{
		PlayerPrefs.SetString (key, value.ToString ());
		PlayerPrefs.Save ();
	}
}
