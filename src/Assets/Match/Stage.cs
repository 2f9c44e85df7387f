/*
 * Stage holds scene-level references and controls time and restarts for a match. On devices with
 * GlobalDefine.PhoneLevel above 0 it adds a light effect and starts background sounds. pauseGame
 * stops time through Time.timeScale, and Start sets it back to 1. The restart and resume methods
 * forward to the match and reset the game UI.
 */
using System;
using UnityEngine;

public class Stage : MonoBehaviour
{
    public GameUI gameUI;
    public Match match;
    public GameObject lightEffect;

    void Awake()
    {
        if (GlobalDefine.PhoneLevel > 0)
        {
            // The effect is instantiated as a child of the stage so it lives under the stage's
            // transform.
            GameObject effect = UnityEngine.Object.Instantiate(lightEffect) as GameObject;
            effect.transform.parent = this.transform;
        }
    }

    void Start()
    {
        if (Audio.instance && GlobalDefine.PhoneLevel > 0)
        {
            Audio.instance.playSound(Audio.STATE_AUDIO_NAME.PLAY_GAME_BACK);
            Audio.instance.playSound(Audio.STATE_AUDIO_NAME.BACKGROUND);
        }
        // Time scale is set back to 1 on start, since pauseGame leaves it at 0.
        Time.timeScale = 1;
    }

    void Update()
    {
    }

    public void pauseGame()
    {
        Time.timeScale = 0;
    }

    /// <summary>
    /// The restart is split into a begin step and an end step. The begin step resets the match and
    /// zeroes both the score and round displays; the end step finishes the match restart and hides
    /// the failure panel.
    /// </summary>
    public void restartGameTweenBegin()
    {
        Debug.Log("restartTimeBegin:" + Time.time + " rTime:" + Time.realtimeSinceStartup);
        match.restartMatchTweenBegin();
        gameUI.updateScore(0, 0);
        gameUI.updateRound(0, 0);
    }

    public void restartGameTweenEnd()
    {
        match.restartMatchTweenEnd();
        gameUI.myFail.gameObject.SetActiveRecursively(false);
    }

    public void resumeGame()
    {
        match.resumeMatch();
    }
}
