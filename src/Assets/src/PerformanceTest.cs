/*
 * Times each delegate over 10,000,000 calls using DateTime.Now, then logs the method name with the
 * elapsed time. mutl is an identity function that works as a baseline.
 */
using System;
using UnityEngine;

public class PerformanceTest
{
	public delegate float Fun( float value);
	
	public PerformanceTest()
	{    
	}
	
	public static void test( Fun[] funs)
	{    
		foreach ( Fun f in funs)
		{
			TimeSpan timeSpan = compute( f);
			Debug.Log( "performaceTest:" + f.Method.Name + " fun: " + timeSpan);  
		}

	}
	
	private static TimeSpan compute( Fun fun)
	{    
		DateTime d1 = DateTime.Now;
		int count = 10000000;
		for ( int i = 0; i < count; i ++){
			float p = i;
			fun( p);
		} 
		DateTime d2 = DateTime.Now;
		return d2-d1;
	}
	
	public static float mutl( float value){
		return value ;
	}
}
