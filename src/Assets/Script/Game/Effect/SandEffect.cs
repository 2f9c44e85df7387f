/*
 * Moves one of two stage particle effects to a world position and plays it, looking the object up
 * by path on each call; a missing object only logs an error.
 */
using UnityEngine;

public static class SandEffect {
	public static readonly string sandPath = "/Stage/SandEffect";
	public static readonly string hitPath = "/Stage/HitEffect";

	public static void playSandEffect(Vector3 position){
		play(sandPath, position);
	}

	public static void playHitEffect(Vector3 position){
		play(hitPath, position);
	}

	private static void play(string path, Vector3 position){
		GameObject effect = GameObject.Find(path);
		if(effect == null){
			Debug.LogError("can not find effect by path:" + path);
			return;
		}
		effect.transform.position = position;
		effect.GetComponent<ParticleSystem>().Play();
	}
}
