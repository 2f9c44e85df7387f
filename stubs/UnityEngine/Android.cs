// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) together with the device side it talks to
// (plain replacement; there is no Android device here). The activity answers the calls Platform makes: billing does
// nothing (purchases stay unpaid), the daily-bonus index is the days since its own first day modulo 7, or -1 for the
// rest of the day on which internalSetBonusCount was called (today's reward taken), there is no extra time (-1), the
// server time is the clock (ms); every other call does nothing. It keeps the time the program quits, and when the game
// next gets the activity it sends AddOffLineTime (ms away) to the Platform object, as UnitySendMessage does.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		const string FirstDayKey = "AndroidStandIn.bonusFirstDay", TakenDayKey = "AndroidStandIn.bonusTakenDay", QuitKey = "AndroidStandIn.quitTime";
		static int Today => (int)(DateTime.Now.Date - DateTime.UnixEpoch).TotalDays;
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "internalSetBonusCount") PlayerPrefs.SetInt(TakenDayKey, Today);
		}
		public T Call<T>(string methodName, params object[] args)
		{
			object r = null;
			if (methodName == "internalGetBonusCount")
			{
				int today = Today;
				if (!PlayerPrefs.HasKey(FirstDayKey)) PlayerPrefs.SetInt(FirstDayKey, today);
				r = PlayerPrefs.GetInt(TakenDayKey, -1) == today ? -1 : (today - PlayerPrefs.GetInt(FirstDayKey)) % 7;
			}
			else if (methodName == "internalGetTimeLeft") r = -1L;
			else if (methodName == "internalGetServerTime") r = DateTimeOffset.Now.ToUnixTimeMilliseconds();
			return r == null ? default(T) : (T)Convert.ChangeType(r, typeof(T));
		}
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default(T);
		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
			{
				// Unlike Unity, where reading the field only returns the activity, this read also
				// reports the stored time away, once.
				if (PlayerPrefs.HasKey(QuitKey))
				{
					long away = DateTimeOffset.Now.ToUnixTimeMilliseconds() - long.Parse(PlayerPrefs.GetString(QuitKey));
					PlayerPrefs.DeleteKey(QuitKey);
					GameObject.Find("Platform")?.SendMessage("AddOffLineTime", away.ToString());
				}
				return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			}
			return default(T);
		}
		// the activity stops: the host calls this when the program quits
		internal static void Stopped() { PlayerPrefs.SetString(QuitKey, DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString()); }
		public override string ToString() => className;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
