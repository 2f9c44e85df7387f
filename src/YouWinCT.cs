/*
 * Plays the win particle effect and then, once the particles have stopped, plays the win tween.
 * showEffect starts this sequence, and Update polls for the end of the particles.
 */
using UnityEngine;
public class YouWinCT : MonoBehaviour
{
	public UIPlayTween winPlayTween;
	private ParticleSystem myWinParticle;
	private bool isPlay = false;
	void Awake()
	{
		myWinParticle = gameObject.GetComponent<ParticleSystem>();
	}
	
	void Update()
	{
		// isPlay limits the tween to one trigger per showEffect call.
		if(isPlay)
		if (myWinParticle.isPlaying == false)
		{
			winPlayTween.PlayCurrentTween();
			isPlay = false;
		}
		
	}
	public void showEffect()
	{
		gameObject.SetActiveRecursively(true);
		myWinParticle.Play();
		isPlay = true;
	}
}
