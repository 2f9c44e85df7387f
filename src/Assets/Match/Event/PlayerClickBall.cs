/*
 * Describes one touch of the ball by a player: who touched it, the kind of touch, its phase, the
 * contact point and the velocity the touch adds to the ball. Match.addMatchEvent forwards
 * CONTACT-phase events at once to the teams and the ball. On the next Update the event goes
 * through the handling cycle, where afterHandle wipes its fields before it is recycled.
 * intentForPartner uses the touch type to decide whether the ball is meant to stay on the
 * clicker's own side.
 */
using UnityEngine;
using System;

/**
 * 球员触球事件
 */
public class PlayerClickBall : MatchEvent, Pools.Poolable {
	
	public static readonly int BEGIN = 0;
	public static readonly int CONTACT = 1; //触球时的phase
	public static readonly int END = 2;
		
	public static readonly int INVALID_TYPE = -1;
	public static readonly int SERVE = 0;
	public static readonly int RECEIVE = 1;
	public static readonly int SPIKE = 2;
	public static readonly int BLOCK = 3;
	public static readonly int SETUP = 4;
	/// <summary>
	/// DIG is 10 rather than 5, so the type values are not contiguous, and each helper compares
	/// against every constant by value.
	/// </summary>
	public static readonly int DIG = 10;
	
	public Player clicker; // 来自于哪个player
	public int clickType;
	/// <summary>
	/// Defaults to CONTACT, the only phase that Match.addMatchEvent forwards to
	/// clickBallEventAdded.
	/// </summary>
	public int phase = PlayerClickBall.CONTACT;

	public Vector3 clickPos; // 点击位置
	public Vector3 clickVel; // 点击动作附加在球上的速度
	/// <summary>
	/// Read only by intentForPartner, and there only for RECEIVE touches.
	/// </summary>
	private bool forPartner = false;
	
	private bool isBonus = true; // 点击球是接发球,触球球员可获得奖励,若为重发球时,触球球员不可获得奖励

    public static string toPhaseStr(int phase) {
		if (phase == BEGIN) {
			return "BEGIN";
		} else if (phase == CONTACT) {
			return "CONTACT";
		} else if (phase == END) {
			return "END";
		}
		return "Unkown Phase";
	}
	
	public static string toTypeStr(int type) {
		if (type == SERVE) {
			return "SERVE";
		} else if (type == RECEIVE) {
			return "RECEIVE";
		} else if (type == SPIKE) {
			return "SPIKE";
		} else if (type == BLOCK) {
			return "BLOCK";
		} else if (type == SETUP) {
			return "SETUP";
		} else if (type == DIG) {
			return "DIG";
		}
		return "Unkown Type";
	}

	public void setForPartner(bool forPartner) {
		this.forPartner = forPartner;
	}
	
	public void setIsBonus(bool Bonus) {
		this.isBonus = Bonus;
	}
	
	public bool getIsBonus() {
		return isBonus;		
	}
	
	/// <summary>
	/// Only RECEIVE depends on the flag set through setForPartner. SETUP and DIG always count as
	/// played for a partner, while SERVE, SPIKE, BLOCK and any other value, such as INVALID_TYPE,
	/// never do.
	/// </summary>
	public bool intentForPartner() {
		if (this.clickType == PlayerClickBall.SERVE) {
			return false;
		} else if (this.clickType == PlayerClickBall.RECEIVE) {
			return this.forPartner;
		} else if (this.clickType == PlayerClickBall.SPIKE) {
			return false; //扣球都会进对立面，因此不为forPartner
		} else if (this.clickType == PlayerClickBall.BLOCK) {
			return false;
		} else if (this.clickType == PlayerClickBall.SETUP) {
			return true; //不管何种方式传球都算
		} else if (this.clickType == PlayerClickBall.DIG) {
			return true; //不管何种方式垫球都算
		}
		return false;
	}
	
	public override void addedCallBack(Match match) {
		
		base.addedCallBack (match);
	}
	
	public Vector3 willFallWhere(Player player) {
		
		// With a null argument the forecast is taken from the clicker, so either the argument or
		// clicker has to be set.
		if(player == null) {
			player = this.clicker;
		}
		return player.forCastBallPos (0.0f);
	}
	
	public bool fromThisTeam(Team team) {
		// Needs clicker to be set; afterHandle nulls it, so this only gives a result before the
		// event has been handled.
		return this.clicker.team == team;
	}
	
	public override void beforeHandle() {
		
		base.beforeHandle ();
	}
	
	public override void afterHandle() {
		//回收and清理数据
		base.afterHandle ();
		
		// Every field is reset after base handling. isBonus ends up false here, while a newly
		// constructed event starts with true.
		this.clicker = null;
		this.clickType = PlayerClickBall.INVALID_TYPE;
		this.phase = PlayerClickBall.CONTACT;
		this.forPartner = false;
		this.isBonus = false;
		this.clickPos = Vector3.zero;
		this.clickVel = Vector3.zero;

	}

	//============================= Pool =============================
	public void init(bool isPooled) {
		
	}

	public void recycled() {
		
	}

	public override String ToString() {
		// Copes with a null clicker, so the event can still be printed after afterHandle has
		// cleared it.
		String playerName = this.clicker != null ? this.clicker.name : "null";
		String output = "PlayerClickBall[" + PlayerClickBall.toTypeStr (this.clickType) + ", " + PlayerClickBall.toPhaseStr (this.phase) + "]";
		output += " player:" + playerName + " time:" + Time.time;
		return output;
	}

}
