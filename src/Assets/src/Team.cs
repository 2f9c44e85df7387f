using UnityEngine;
using System.Collections;
/// <summary>
/// One side of a match, made of two Players. It keeps the score, round count and serve rotation. It
/// also tracks its players' consecutive ball contacts, recording the types of up to three, and
/// counts how many contact sequences it has started. A key-value cache is included.
/// </summary>
public class Team : MatchBehavior 
{
	public static readonly Quaternion negtiveFaceTo = Quaternion.Euler( 0f, 0f, 0f);
	public static readonly Quaternion positiveFaceTo = Quaternion.Euler( 0f, 180f, 0f);

	/// <summary>
	/// A positive side gets a 180° turn about Y; zero or negative gets no rotation.
	/// </summary>
	public static Quaternion getFaceTo( int whichPart){
		if ( whichPart > 0) return positiveFaceTo;
		return negtiveFaceTo;
	}
	
	private int score;
	public void addScore(){ score ++; }
	public int getScore(){ return score; }
	
	private int round;
	public void addRound(){ round ++; }
	public int getRound(){ return round; }
	
	private int whichPartGround;
	public int getWhichPartGround() { return whichPartGround; }
	
	public Player player1, player2;
	
	
	
	protected override  void Awake () {
		base.Awake ();

		// Mathf.Sign returns 1 for z=0, so the value is 1 or -1. player1 must already be assigned.
		whichPartGround = (int)Mathf.Sign(player1.transform.position.z);
	}
	
	void Start () {
	
	}	
	void Update () {
	
	}
	
	/// <summary>
	/// responseAttackCount and serveInTurnHint are not reset here.
	/// </summary>
	public void restartBegin(){
		player1.restartBegin();
		player2.restartBegin();
        score = 0;
        round = 0;
		lastHitHandleRestart();
	}
	
	public void restartEnd(){

	}
	
  	public Player getFriendPlayer( Player self){
 		if ( self == null) { return null; }
		if ( self.team != this) { return null; }
		if ( self == player1) { return player2; }
		if ( self == player2) { return player1; }
		return null;
	} 

	public Player getPlayer( Player.PlayerRole role){
		if ( player1.getPlayerRole() == role) { return player1; }
		if ( player2.getPlayerRole() == role) { return player2; } 
		return null;
	}
	
	public Team getOppositeTeam(){
		return getMatch().getOppositeTeam( this);
	} 
	
	public void beginRound( bool needServeBall, int roundCount){
       // Round 1 resets the score.
       if (roundCount == 1)
            score = 0;
		Player.PlayerRole player1Role = Player.PlayerRole.MainPlayer;
		Player.PlayerRole player2Role = Player.PlayerRole.AssistPlayer;
		
		if ( ! needServeBall){	
			player1Role = Player.PlayerRole.ToBeDecided;
			player2Role = Player.PlayerRole.ToBeDecided;
		} else {  
			// The hint starts at 0, so player2 serves first. After that the server alternates
			// between the players.
			if ( serveInTurnHint % 2 == 0){
				player1Role = Player.PlayerRole.AssistPlayer;
				player2Role = Player.PlayerRole.MainPlayer;
			}
			serveInTurnHint++;
		}	
			
		player1.beginRound( needServeBall, player1Role);
		player2.beginRound( needServeBall, player2Role);  
	}
	
	public void roundEnd(){
		clearRACount();
	}

	int serveInTurnHint = 0; 
	Player lastHitBy;
	int clickCount;
	int responseAttackCount;
	int[] clickType = new int[3];

	void lastHitHandleRestart(){
		lastHitBy = null;
		clickCount = 0;
	}
	
	/// <summary>
	/// Only CONTACT-phase events count. A serve first resets the count, so the serve itself is
	/// contact 1. A contact by the other team clears the last hitter and the count. Contacts after
	/// the third are only logged.
	/// </summary>
	public void clickBallEventAdded( PlayerClickBall clickE){ 
		if ( clickE == null || clickE.clicker == null) { return; }
		if ( clickE.phase != PlayerClickBall.CONTACT) { return; }
		Player clicker = clickE.clicker;
		if ( clicker.team == this)
		{
			if ( clickE.clickType == PlayerClickBall.SERVE){
				clickCount = 0;
			}		
			lastHitBy = clicker;

			clickCount ++;
			if( clickCount == 1) { 
				// 新的回合
				increaseRACount(); 
			}
			
			int index = clickCount -1;
			if ( index >= 0 && index < 3) {
				clickType[index] = clickE.clickType;
			} else {
				Debug.Log( "invalid index: " + index + "clicker.name:" + clicker.name + "clickCount:" + clickCount + " clickE:" + clickE.ToString());
			}
		} else {

			lastHitBy = null;
			clickCount = 0;
		}
 	}
	
	/// <summary>
	/// The index is 1-based. For example, with 2 contacts, getClickType(2) returns clickType[1].
	/// Indexes beyond the current count return -1, even if older entries remain.
	/// </summary>
	public int getClickType( int clickCount){
		if ( this.clickCount <= 0) { return -1; }
		if ( clickCount <= 0 || clickCount > this.clickCount) { return -1;}
		if ( this.clickCount >= clickCount){
			return clickType[clickCount - 1];
		}
		return -1;
	}
	
	public int getClickCount(){ return clickCount; }
	
	public Player getLastHitPlayer(){ return lastHitBy;}
	
	void increaseRACount(){ responseAttackCount ++;}
	public int getRACount(){return responseAttackCount;}
	void clearRACount() {responseAttackCount = 0;}

	Hashtable valueContainer = new Hashtable();
	
	/// <summary>
	/// An existing key is replaced rather than throwing on Add.
	/// </summary>
	public void addCacheValue( object key, object value)
	{
		if ( valueContainer.ContainsKey( key)){
			removeCacheValue( key);
		}
		valueContainer.Add( key, value);
	}
	
	public void removeCacheValue( object key){
		valueContainer.Remove( key);
	}
		
	public object getCacheValue( object key){
		// The Hashtable indexer returns null for a missing key.
		return valueContainer[key];
	}
}
