/*
 * Drives the match ball. Each frame it eases the trail length toward a target, resets a ball that
 * falls out during play, and keeps a shadow under it that is scaled by height. Hand methods place
 * or launch the ball and set the trail target. Floor collisions send pooled hit events to the
 * match, and static helpers turn heights and distances into launch velocities.
 */
using UnityEngine;

public class VolleyBall : MatchBehavior 
{
    public static readonly float BALL_RADIS = 0.105f; 
	protected TrailRenderer trailRender;

	public GameObject shadow;
	private float desireTrailTime = 0.4f;
	private float trailTimeSpeed = 0.3f;
	
	protected void setDesireAndSpeed( float desireTime, float trailSpeed){
		desireTrailTime = desireTime;
		trailTimeSpeed = trailSpeed;
	}
	
	/// <summary>
	/// Moves trail time toward desireTrailTime at trailTimeSpeed per second, and snaps to the
	/// target when the gap changes sign. Example: time 0.4, target 0, speed 1000 and delta 0.016
	/// give -15.6, which crosses zero, so the time becomes 0.
	/// </summary>
	public void updateTraiTime( float deltaTime) 
	{
		if ( trailRender == null){return;}
		float currentTime = trailRender.time;
		if ( ! MathU.fEqual( currentTime, desireTrailTime)) {
			float distance = currentTime - desireTrailTime;
			if ( currentTime > desireTrailTime) {
				currentTime -= trailTimeSpeed * deltaTime;
			} else {
				currentTime += trailTimeSpeed * deltaTime;
			}
			float endDis = currentTime - desireTrailTime;
			if ( endDis * distance < 0) { 
				currentTime = desireTrailTime;
			}
			trailRender.time = currentTime;
		}
	} 
	
	void Start () 
	{ 
		// When PhoneLevel is not above zero, trailRender stays null and updateTraiTime does
		// nothing.
		if( GlobalDefine.PhoneLevel > 0)
		{
			trailRender = GetComponent<TrailRenderer>();
			trailRender.enabled = true;
		}
	}	
	
	public void restartBegin()
	{
		setVisible( false);
		rigidbody.position = new Vector3(0, 0.4f, 10f);
		rigidbody.velocity = new Vector3(0, 0, 0);
	}
	
	public void restartEnd()
	{

	}
 
	public void applyForceToBall( Vector3 force)
	{
	}
 
	void Update()
	{  
		updateTraiTime( Time.deltaTime);
		Match match = getMatch();
		bool isPlaying =  match.getMatchState() == Match.MatchState.IsPlaying;
		if(isPlaying)
		{
			// A falling ball below y -1 is moved to (0,1,-10) and stopped.
			if( rigidbody.position.y < -1f)
			{
				if( rigidbody.velocity.y < 0)
				{
					rigidbody.position = new Vector3(0, 1, -10);
					rigidbody.velocity = new Vector3(0, 0, 0);
				}
			}
		}
		updateShadow();
	}
	
	void updateShadow(){
		Vector3 shadowPostion = shadow.transform.position;
		Vector3 shadowScale = shadow.transform.localScale;
		shadowPostion.x = transform.position.x;
		shadowPostion.z = transform.position.z;
		shadow.transform.position = shadowPostion;
		
		// Scale is 1.6 at y 2 or below and 0.8 at y 4.5, and it reaches the 0.03 floor near y 6.9.
		float sizeScale = Mathf.Clamp( 1.6f * (1 - ( transform.position.y - 2f) / 5f), 0.03f, 1.6f);

		if ( match.getMatchState() != Match.MatchState.IsPlaying) {
			sizeScale = 0f;
		}
		shadowScale = Vector3.one * sizeScale;
		shadow.transform.localScale = shadowScale;
	}	

	public void setVisible( bool visible){
		getModel().GetComponent<MeshRenderer>().enabled = visible;
		shadow.GetComponent<MeshRenderer>().enabled = visible;
		TrailRenderer render = GetComponent<TrailRenderer>();
		render.time = 0;
		 
	}
	
	public bool isVisible(){
		return getModel().GetComponent<MeshRenderer>().enabled;
	}
	
	public GameObject getModel(){
		return transform.GetChild( 0).gameObject;
	}
	
	
	public void riseByHand( Player player){
		PositionTracker hand = player.leftHandTracker;
		// Males hold the ball in the right hand and others in the left.
		if ( player.getGender() == Player.MALE) {
			hand = player.rightHandTracker;
		} else {
			hand = player.leftHandTracker;
		}
		
		if ( trailRender != null) { trailRender.time = 0;}
		Vector3 position = hand.getWorldPos() + new Vector3( 0f, BALL_RADIS, 0f); 
		transform.position = position;
		rigidbody.velocity = new Vector3(0,0,0);
		if ( ! isVisible()){ setVisible( true);}
		// A trail target of zero with a huge rate keeps the trail off while the ball is held.
		setDesireAndSpeed( 0f, 1000f);
	}
	
	public void freeByHand( Vector3 vel){
		rigidbody.velocity = vel;
	} 
	
	public void clickOutByHand( Vector3 vel){
		rigidbody.velocity = vel;
		Vector3 angulaVelocity = new Vector3();
		// Spin about x gains twice the forward speed, and the y and z spins are random values
		// between -1 and 1.
		angulaVelocity.x = (vel.z) * 2 + rigidbody.angularVelocity.x;
		angulaVelocity.y = MathU.randF( -1f, 1f);
		angulaVelocity.z = MathU.randF( -1f, 1f);
		rigidbody.angularVelocity = angulaVelocity;
		
		setDesireAndSpeed( 0.4f, 4f);
	}
	
	public void beginRound(){}
	
	void OnCollisionEnter( Collision theObject) 
	{ 
		if ( ! isVisible()) { return;}
		// A hit event is taken from the pool for every visible collision, but it is queued only
		// for the floor; otherwise it goes back to the pool.
		BallHitBarrier hitE = Pools.obtain( typeof( BallHitBarrier)) as BallHitBarrier;
		hitE.hitPosition = transform.position;
		hitE.hitType = BallHitBarrier.INVALID;
		if( theObject.gameObject == match.floor)
		{
			hitE.hitType = BallHitBarrier.HIT_FLOOR;
			// Upward speed is zeroed so the ball does not bounce off the floor.
			if ( rigidbody.velocity.y > 0) {
				Vector3 velocity = rigidbody.velocity;
				velocity.y = 0;
				rigidbody.velocity = velocity;
			}
		} 
		if( theObject.gameObject == match.groundDivider) { 
 			if ( rigidbody.velocity.y > 0) {
				Vector3 velocity = rigidbody.velocity;
				velocity.y = 0;
				rigidbody.velocity = velocity;
			}
		}

		if ( hitE.hitType != BallHitBarrier.INVALID) {
			match.addMatchEvent( hitE);
			setDesireAndSpeed( 0f, desireTrailTime);
			Vector3 velocity = rigidbody.velocity;
			velocity.x /=5;
			velocity.z /=5;
			rigidbody.velocity = velocity;
		} else {
			Pools.recycle( hitE);
		}
	}
	void OnCollisionStay( Collision theObject) 
	{ 
		if( theObject.gameObject == match.groundDivider) 
		{
			// A ball nearly at rest on the divider is lifted to local y 0.5.
			if ( rigidbody.velocity.magnitude <= 0.01f) {
				gameObject.transform.localPosition = new Vector3( gameObject.transform.localPosition.x, 0.5f, gameObject.transform.localPosition.z);
			}
		}
	}
	

	int lastClickType = PlayerClickBall.INVALID_TYPE;
	
	public void clickBallEventAdded( PlayerClickBall clickEvent)
	{ 
		if ( clickEvent == null) { return; }
		lastClickType = clickEvent.clickType;
	}
	
	public int getLastClickType(){
		return lastClickType;
	}
	
	public static Vector3 getFlyVelOverNet( float clickZ, float heightOverNet, float deltaX, float deltaZ) 
    {
        // The parabola accel*(z-clickZ)*(z-clickZ-deltaZ) has its roots at clickZ and
        // clickZ+deltaZ and equals heightOverNet at z 0. Its depth h at the midpoint gives the
        // rise time, and the horizontal speeds cover the deltas in twice that time.
        float accel = heightOverNet / (clickZ * (clickZ + deltaZ));
        float x = clickZ + deltaZ/2;
		float h = accel * (x - clickZ) * (x - clickZ - deltaZ);
        float upTime = Mathf.Sqrt(Mathf.Abs(2 * h / Consts.ACCEL)); 
        float upVel = -upTime * Consts.ACCEL;
        float dzV = deltaZ / (2 * upTime);
        float dxV = deltaX / (2 * upTime);
        return new Vector3(dxV, upVel, dzV);
    }  
   
    public static Vector3 getFlyVel( float height, float distance)
    {
		return getFlyVel( height, 0, distance);
    }	

	public static Vector3 getFlyVel( float height, float disX, float disZ){
        // Flight time is twice the rise time, 2*sqrt(2h/-ACCEL). A positive height needs a
        // negative Consts.ACCEL.
        float time = Mathf.Sqrt(height * 2*4/ -Consts.ACCEL);
        return new Vector3
		{ 
            x = disX/time,
            y = (time/2) * -Consts.ACCEL,
            z = disZ/ time
        };
	}
}
