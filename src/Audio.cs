/*
 * Central sound player for the game. Each sound is a pair: a player GameObject that carries an
 * AudioSource, and the AudioClip it plays. playSound maps an enum value to its pair and hands it
 * to audioPlaySolo. audioPlaySolo sets looping and takes the volume from PlayingData's music or
 * sound-effects level, and it only assigns and starts the clip when that source is idle. Other
 * scripts reach this component through the static instance set in Awake, and changeValume
 * reapplies the saved volume levels to the child sources.
 */
using System;
using UnityEngine;

public class Audio : MonoBehaviour
{
	//单例
	public static Audio instance;
	//大厅界面的背景音乐
	public GameObject MAIN_UI_BACK; 

	//进入游戏界面的背景音乐
	public GameObject PLAY_GAME_BACK;

	//通关失败时的音效
	public GameObject LOSE;
	
	//通关胜利时的音效
	public GameObject WIN;
	
	public GameObject BACKGROUND ;	//游戏界面的背景音乐
	public GameObject BOO ;	//观众的嘘声
	public GameObject BUTTON ;	//选中按钮时的声音
	public GameObject CHEER ;	//进球时候的音效
	public GameObject COIN; //获得金钱的声音
	public GameObject DIAMOND ;	//获得钻石的声音
	public GameObject DIG_BALL_OTHER ;	//对方的接球的声音
	public GameObject DIG_BALL_OUR ;	//我方的接球的声音
	public GameObject FEMALE_DIG ;	//女性运动员传球的声音
	public GameObject FEMALE_SPIKE ;	//女性运动员扣球的声音
	public GameObject LEVEL_UP ;	//升级的声音
	public GameObject MALE_DIG ;	//男性运动员传球的声音
	public GameObject MALE_SPIKE ;	//男性运动员扣球的声音
	public GameObject SPIKE_OTHER ;	//主角得分时候对方运动员扣球的声音
	public GameObject SPIKE_OUR ;	//主角运动员扣球的声音
	public GameObject WHISTLING_END ;	//game over时候的哨子声
	public GameObject WHISTLING_SCORE ;	//得分的时候的哨子声
	
	
	//定义需要的声音
	public AudioClip MainUiBack ;	//大厅界面的背景音乐
	/// <summary>
	/// playSound pairs each clip with the player object of the same meaning, and the clip is only
	/// swapped in while that player is idle.
	/// </summary>
	public AudioClip PlayGameBack ;		//进入游戏界面的背景音乐
	public AudioClip Lose ;		//通关失败时的音效
	public AudioClip Win ;		//通关胜利时的音效
	public AudioClip BackGround ;	//游戏界面的背景音乐
	public AudioClip Boo ;		//观众的嘘声
	public AudioClip Button ;	//选中按钮时的声音
	public AudioClip Cheer ;	//进球时候的音效
	public AudioClip Coin ;		//获得金钱的声音
	public AudioClip Diamond ;	//获得钻石的声音
	public AudioClip DigBallOther ;	//对方的接球的声音
	public AudioClip DigBallOur ;	//我方的接球的声音
	public AudioClip FemaleDig ;	//女性运动员传球的声音
	public AudioClip FemaleSpike ;	//女性运动员扣球的声音
	public AudioClip LevelUp ;		//升级的声音
	public AudioClip MaleDig ;		//男性运动员传球的声音
	public AudioClip MaleSpike ;	//男性运动员扣球的声音
	public AudioClip SpikeOther ;	//主角得分时候对方运动员扣球的声音
	public AudioClip SpikeOur ;		//主角运动员扣球的声音
	public AudioClip WhistlingEnd ;	//game over时候的哨子声
	public AudioClip WhistlingScore ;	//得分的时候的哨子声
	
	/// <summary>
	/// playSound has no case for NULL, so passing NULL plays nothing.
	/// </summary>
	public enum STATE_AUDIO_NAME{
		NULL = 0,//空对象
		
		MAIN_UI_BACK = 1,	//大厅界面的背景音乐
		PLAY_GAME_BACK,		//进入游戏界面的背景音乐
		LOSE,		//通关失败时的音效
		WIN,		//通关胜利时的音效
		
		BACKGROUND,
		BOO,		//观众的嘘声
		BUTTON,		//选中按钮时的声音
		CHEER,		//进球时候的音效
		COIN,		//获得金钱的声音
		DIAMOND,	//获得钻石的声音
		DIG_BALL_OTHER,		//对方的接球的声音
		DIG_BALL_OUR,		//我方的接球的声音
		FEMALE_DIG,		//女性运动员传球的声音
		FEMALE_SPIKE,	//女性运动员扣球的声音
		LEVEL_UP,		//升级的声音
		MALE_DIG,		//男性运动员传球的声音
		MALE_SPIKE,		//男性运动员扣球的声音
		SPIKE_OTHER,	//主角得分时候对方运动员扣球的声音
		SPIKE_OUR,		//主角运动员扣球的声音
		WHISTLING_END,	//game over时候的哨子声
		WHISTLING_SCORE,	//得分的时候的哨子声
	};

	void Awake(){
		// The last Audio to wake becomes the instance. Callers such as CountryItem check instance
		// before using it, because it stays null until an Audio has woken.
		instance = this;
	}
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	/// <summary>
	/// MAIN_UI_BACK, PLAY_GAME_BACK, LOSE and WIN use the music volume, and all other sounds use
	/// the effects volume. Only MAIN_UI_BACK, PLAY_GAME_BACK and BACKGROUND loop.
	/// </summary>
	public void playSound(STATE_AUDIO_NAME soundType){
		switch(soundType){
		case STATE_AUDIO_NAME.MAIN_UI_BACK:	//大厅界面的背景音乐
			// Lobby music starts only while the main menu or choose menu scene is loaded, so a
			// call from any other scene does nothing.
			if(Application.loadedLevelName.Equals(SceneSwitch.mainMenu)||Application.loadedLevelName.Equals(SceneSwitch.chooseMenu)){
				audioPlaySolo(MAIN_UI_BACK, MainUiBack, true,true);
			}
			break;
		case STATE_AUDIO_NAME.PLAY_GAME_BACK :	//进入游戏界面的背景音乐
			// Game music starts only while the game scene is loaded.
			if(Application.loadedLevelName.Equals(SceneSwitch.gameScene )){
				audioPlaySolo(PLAY_GAME_BACK,PlayGameBack,true,true);
			}
			break;
		case STATE_AUDIO_NAME.LOSE :	//通关失败时的音效
			audioPlaySolo(LOSE,Lose,false,true);
			break;
		case STATE_AUDIO_NAME.WIN :	//通关胜利时的音效
			audioPlaySolo(WIN,Win,false,true);
			break;
		case STATE_AUDIO_NAME.BACKGROUND :	//游戏界面的背景音乐
			audioPlaySolo(BACKGROUND,BackGround,true,false);
			break;
		case STATE_AUDIO_NAME.BOO :	//观众的嘘声
			audioPlaySolo(BOO,Boo,false,false);
			break;
		case STATE_AUDIO_NAME.BUTTON :	//选中按钮时的声音
			audioPlaySolo(BUTTON,Button,false,false);
			break;
		case STATE_AUDIO_NAME.CHEER :	//进球时候的音效
			audioPlaySolo(CHEER,Cheer,false,false);
			break;
		case STATE_AUDIO_NAME.COIN :	//获得金钱的声音
			audioPlaySolo(COIN,Coin,false,false);
			break;
		case STATE_AUDIO_NAME.DIAMOND :	//获得钻石的声音
			audioPlaySolo(DIAMOND,Diamond,false,false);
			break;
		case STATE_AUDIO_NAME.DIG_BALL_OTHER :	//对方的接球的声音
			audioPlaySolo(DIG_BALL_OTHER,DigBallOther,false,false);
			break;
		case STATE_AUDIO_NAME.DIG_BALL_OUR :	//我方的接球的声音
			audioPlaySolo(DIG_BALL_OUR,DigBallOur,false,false);
			break;
		case STATE_AUDIO_NAME.FEMALE_DIG :	//女性运动员传球的声音
			audioPlaySolo(FEMALE_DIG,FemaleDig,false,false);
			break;
		case STATE_AUDIO_NAME.FEMALE_SPIKE :	//女性运动员扣球的声音
			audioPlaySolo(FEMALE_SPIKE,FemaleSpike,false,false);
			break;
		case STATE_AUDIO_NAME.LEVEL_UP :	//升级的声音
			audioPlaySolo(LEVEL_UP,LevelUp,false,false);
			break;
		case STATE_AUDIO_NAME.MALE_DIG :	//男性运动员传球的声音
			audioPlaySolo(MALE_DIG,MaleDig,false,false);
			break;
		case STATE_AUDIO_NAME.MALE_SPIKE :	//男性运动员扣球的声音
			audioPlaySolo(MALE_SPIKE,MaleSpike,false,false);
			break;
		case STATE_AUDIO_NAME.SPIKE_OTHER :	//主角得分时候对方运动员扣球的声音
			audioPlaySolo(SPIKE_OTHER,SpikeOther,false,false);
			break;
		case STATE_AUDIO_NAME.SPIKE_OUR :	//主角运动员扣球的声音
			audioPlaySolo(SPIKE_OUR,SpikeOur,false,false);
			break;
		case STATE_AUDIO_NAME.WHISTLING_END :	//game over时候的哨子声
			audioPlaySolo(WHISTLING_END,WhistlingEnd,false,false);
			break;
		case STATE_AUDIO_NAME.WHISTLING_SCORE :	//得分的时候的哨子声
			audioPlaySolo(WHISTLING_SCORE,WhistlingScore,false,false);
			break;
		}
    }
	
	
	/// <summary>
	/// Loop and volume are applied even when the source is already playing, so a repeat call
	/// refreshes the volume without restarting the sound.
	/// </summary>
	private void audioPlaySolo(GameObject audioPlayer, AudioClip clip, bool isLoop, bool isMusic){
		audioPlayer.audio.loop = isLoop;
		
		if(isMusic){
			audioPlayer.audio.volume = PlayingData.getMusic();
		}else{
			audioPlayer.audio.volume = PlayingData.getSounds();
		}
		
		// This guard stops a sound from restarting. For example, if a second BUTTON click comes
		// while the first click sound is still playing, only one sound is heard, and a different
		// clip is not assigned until the source stops.
		if(!audioPlayer.audio.isPlaying){
			audioPlayer.audio.clip = clip;
			audioPlayer.audio.Play();
		}
   
	
	}
	public void stopSound(STATE_AUDIO_NAME soundType){
		
	}
	/// <summary>
	/// First every active child AudioSource gets the effects volume, then the four music players
	/// are overridden with the music volume. Reversing the order would leave the music at the
	/// effects level.
	/// </summary>
	public void changeValume(){
		foreach(AudioSource source in transform.GetComponentsInChildren<AudioSource>()){
			source.volume = PlayingData.getSounds();
	    }
		MAIN_UI_BACK.audio.volume = PlayingData.getMusic();
		PLAY_GAME_BACK.audio.volume = PlayingData.getMusic();
		LOSE.audio.volume = PlayingData.getMusic();
		WIN.audio.volume = PlayingData.getMusic();
	}
}
