/*
 * Wraps a Unity Animation so that each Play or CrossFade goes through here. Each such call records
 * the requested clip name and the Time.time of the request. IsPlaying checks that recorded name,
 * not the Animation itself.
 */
using UnityEngine;

public class AniProxy
{
	private Animation animation;
	private string currentAniName;
	/// <summary>
	/// Stays -1 until the first Play or CrossFade. After that it holds the Time.time of the most
	/// recent one.
	/// </summary>
	private float lastPlayTimeStamp = -1;

	public AniProxy( Animation animation)
	{
		this.animation = animation;
	}

	public AnimationState this[string name]
	{
		get{
			return animation[name];
		}
	}

	public void CrossFade(string aniName)
	{
		string oldAni = currentAniName;
		animation.CrossFade(aniName);
		currentAniName = aniName;
		logPlay( oldAni, aniName);	
	}

	public void CrossFade(string aniName, float fadeLength)
	{
		string oldAni = currentAniName;
		animation.CrossFade(aniName, fadeLength);
		currentAniName = aniName;
		logPlay( oldAni, aniName);
	}

	public void Play(string aniName)
	{
		string oldAni = currentAniName;
		animation.Play(aniName);
		currentAniName = aniName;
		logPlay( oldAni, aniName);
	}
	
	/// <summary>
	/// Both clip names are ignored here. Only the timestamp is updated.
	/// </summary>
	void logPlay( string oldAni, string newAni){
		lastPlayTimeStamp = Time.time; 
	}
	
	public float getLastPlayTime(){
		return lastPlayTimeStamp;
	}

	public WrapMode wrapMode
	{
		get{
			return animation.wrapMode;
		}

		set{
			animation.wrapMode = value;
		}
	}

	public bool IsPlaying(string aniName)
	{
		// Returns false for null. Otherwise it returns true only on an exact string.Compare match
		// with the last requested clip, so it is false before any play call.
		if (aniName == null) {return false;}
		return string.Compare(aniName, currentAniName) == 0;
	}
}
