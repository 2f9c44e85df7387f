/*
 * Keeps a sale deadline, a sale purchase count and a coin balance in static fields backed by
 * PlayerPrefs. init loads them once, the count and coin methods call it first when needed, and
 * setters write back at once.
 */
using System;

using UnityEngine;

public class DoodlePreferences
{
	/// <summary>
	/// Ticks per day: 86,400 seconds × 10,000,000 ticks per second = 864,000,000,000.
	/// </summary>
	public const long DAY=24*60*60*10000000L;
	static int userCoins=0;
	private static bool initiliazed;
	public static bool isFirstOpen;
	private static long timeOnSale;
	private static int OnSaleBuyCount;
	
	public static long GetTimeOnSaleLeft()
	{
		// Converts ticks to whole seconds; for example 36,000,000,000 ticks left gives 3600. The
		// result goes negative once the deadline passes.
		return (timeOnSale-DateTime.Now.Ticks)/10000000;
	}
	
	public static void init()
	{
		if (initiliazed)
		{
			return;
		}
		initiliazed=true;
		isFirstOpen= (PlayerPrefs.GetInt("firstOpen",1)==1);
		if (isFirstOpen)
		{
			timeOnSale=DateTime.Now.Ticks+DAY*2;
			PlayerPrefs.SetString("timeOnSale",timeOnSale.ToString());
			PlayerPrefs.SetInt("firstOpen",0);
		}
		else
		{
			try
			{
				// A missing or unparsable value makes long.Parse throw, and the catch starts a
				// fresh two-day window.
				timeOnSale=long.Parse(PlayerPrefs.GetString("timeOnSale"));
			}
			catch(Exception e)
			{
				Debug.Log(e.StackTrace);
				timeOnSale=DateTime.Now.Ticks+DAY*2;
				PlayerPrefs.SetString("timeOnSale",timeOnSale.ToString());
			}
		}
		OnSaleBuyCount=PlayerPrefs.GetInt("OnSaleBuyCount",0);
		
		//userdata
		userCoins=PlayerPrefs.GetInt("UserCoins",0);
	}
	
	public static int GetOnSaleBuyCount()
	{
		if (!initiliazed)
		{
			init();
		}
		return OnSaleBuyCount;
	}
	
	public static void SetOnSaleBuyCount(int count)
	{
		if (!initiliazed)
		{
			init();
		}
		OnSaleBuyCount=count;
		PlayerPrefs.SetInt("OnSaleBuyCount",OnSaleBuyCount);
	}
	
	public static void AddCoins(int coins)
	{
		if (!initiliazed)
		{
			init();
		}
		userCoins+=coins;
		PlayerPrefs.SetInt("UserCoins",userCoins);
	}
	
	public static int GetUserCoins()
	{
		if (!initiliazed)
		{
			init();
		}
		return userCoins;
	}
	
	public static void SaveCoins()
	{
		if (!initiliazed)
		{
			init();
		}
		PlayerPrefs.SetInt("UserCoins",userCoins);
	}
}
