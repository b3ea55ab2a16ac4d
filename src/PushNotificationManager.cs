/*
 * Schedules local Android notifications while the app is in the background. The singleton creates
 * AOSLocalPushNoti in Start and cancels any notifications still pending. When the app pauses, it
 * schedules one notification per entry in notiTime, each with a random message. Resuming cancels
 * all of them.
 */
using Assets.SimpleAndroidNotifications;
using System.Collections.Generic;
using System;
using UnityEngine;

public interface ILocalPushNoti
{
	void InitNotification ();
	void StartTheSchedule (List<string> textList, List<float> notiTime);
	void CancelTheSchedule ();
}

public class AOSLocalPushNoti : ILocalPushNoti
{
	public AOSLocalPushNoti ()
	{
	}

	public void InitNotification ()
	{
	}

	public void StartTheSchedule (List<string> textList, List<float> notiTime)
	{
		// Each hour offset t yields one notification t hours from now, so notiTime {2, 24} posts
		// two. textList must be non-empty, since index 0 of an empty list throws.
		notiTime.ForEach (t => 
			AddSchedule (textList [UnityEngine.Random.Range (0, textList.Count)], DateTime.Now.AddHours (t)));  
	}

	void AddSchedule (string notiText, DateTime time)
	{
		TimeSpan ts = time - DateTime.Now;
		// Integer division truncates to whole seconds; for example, 1.5 hours gives 5400 seconds.
		long sec = ts.Ticks / TimeSpan.TicksPerSecond;
		AddPostNotification (notiText, sec);  
	}

	void AddPostNotification (string content, long delayTime)
	{
		var notificationParams = new NotificationParams {
			Id = UnityEngine.Random.Range (0, int.MaxValue),
			Delay = TimeSpan.FromSeconds (delayTime),
			Title = Application.productName,
			Message = content,
			Ticker = "Basketball Shoot",
			Sound = true,  
			Vibrate = true,  
			Light = true,  
			SmallIcon = NotificationIcon.Event,  
			SmallIconColor = new Color (0, 0.5f, 0),  
			LargeIcon = "app_icon"  
		};  
		NotificationManager.SendCustom (notificationParams);
	}

	public void CancelTheSchedule ()
	{  
		NotificationManager.CancelAll ();
	}
}


/// <summary>  
/// PushNotification을 효율적으로 관리하기 위한 Singletone 클래스  
/// </summary>  
public class PushNotificationManager : SingletonDontDestroy <PushNotificationManager>
{
	
	private ILocalPushNoti pusher;  
	public List <string> notiText = new List<string> {};  
	public List <float> notiTime = new List<float> ();  

	private void Start ()
	{
		pusher = new AOSLocalPushNoti ();  

		pusher.InitNotification ();  
		// Clears notifications left over from an earlier pause, in case the app was relaunched
		// instead of resumed.
		StopPushSchedule ();
	}

	List <string> GetNotiUnlockBallTextList ()
	{  
		var list = new List<string> ();
		return list;
	}

	List <string> GetNotiList ()
	{  
		// Copying keeps AddRange from growing the serialized notiText list on every pause.
		var list = new List<string> (notiText);  
		list.AddRange (GetNotiUnlockBallTextList ());
		return list;
	}

	string GetRandomNotiString ()
	{  
		var list = GetNotiList ();  
		return list [UnityEngine.Random.Range (0, list.Count)];
	}

	private void StopPushSchedule ()
	{  
		// pusher is null until Start has run.
		if (pusher == null) {
			return;
		}  

		pusher.CancelTheSchedule ();  
	}

	private void OnApplicationPause (bool isPause)
	{  
		if (pusher == null) {
			return;
		}  

		// Scheduling on pause and cancelling on resume means the notifications only fire while the
		// app is not in the foreground.
		if (isPause) {
			pusher.StartTheSchedule (GetNotiList (), notiTime);  
		} else {
			pusher.CancelTheSchedule ();  
		}  
	}
}
