/*
 * Builds easing functions from piecewise quadratics that map progress in [0,1] to an output value.
 * Each piece is a Power2 whose coefficients come from getPower2ABC. getPhasePower2 picks a one-,
 * two- or three-piece curve. Neighbouring pieces share their join point and slope, so the curve
 * has no kinks.
 */
using UnityEngine;

public class Interpolation
{
	public Interpolation(){}
	
	public delegate float InterFun( float progress);
	
	public static float power2( float progress){
		return progress * progress;	
	}
	
	public static InterFun getPhasePower2( float run1Time, float run2Time, float joinTan)
	{
		// The join point is the first run's share of the total time. For example, run1Time 1 and
		// run2Time 3 give 0.25.
		float xRun1Run2 = run1Time/ (run1Time + run2Time);
		return getPhasePower2( xRun1Run2, joinTan);
	}

	public static InterFun getPhasePower2( float xRun1Run2, float joinTan)
	{
		xRun1Run2 = Mathf.Clamp01( xRun1Run2);
		// A join at 0 or 1 would give one piece zero width, so a single parabola from (0,0) to
		// (1,1) is used instead.
		if ( MathU.fEqual( xRun1Run2, 0f) || MathU.fEqual( xRun1Run2, 1f)){
			Power2 power2 = new Power2();
			power2.init( new Vector2( 0, 0), new Vector2( 1, 1), joinTan);
			return new InterFun( power2.interFun);
		}
		TwoPhasePower2 phase = new TwoPhasePower2();
		phase.init( xRun1Run2, joinTan);
		return new InterFun( phase.interFun);
	}
	
	
	public static InterFun getPhasePower2( float idleTime, float run1Time, float run2Time, float idleMovePercent){
		Vector2 startEnd = new Vector2();
		float xRun1Run2 = 0f;
		// For example, idle 1, run1 1 and run2 2 give a total of 4. That puts the end of the idle
		// piece at x 0.25 and the run1/run2 join at 0.5.
		float total = idleTime + run1Time + run2Time;
		startEnd.x = idleTime / total;
		startEnd.y = idleMovePercent;
		xRun1Run2 = (idleTime + run1Time)/ total;
		TriPhasePower2 phase = new TriPhasePower2();
		phase.init( startEnd, xRun1Run2);	
		return new InterFun( phase.interFun);
	}
	
	public class Power2{
		private float a;
		private float b;
		private float c;	
		
		public Power2(){}
		
		public void init( Vector2 point1, Vector2 point2, float point2Tan)
		{
			getPower2ABC( point1, point2, point2Tan, out a, out b, out c);
		}
	
		public float interFun( float progress){
			return a * progress * progress + b * progress + c;
		}
	}
	
	/// <summary>
	/// Solves y = ax²+bx+c so the parabola passes through p1 and p2 with slope point2Tan at p2.
	/// Here a comes from (y1-y2) = dx(a·dx + k), and b from 2a·x2 + b = k. For example, (0,0),
	/// (1,1) and k=2 give a=1, b=0, c=0, which is y=x². p1.x must differ from p2.x.
	/// </summary>
	public static void getPower2ABC( Vector2 p1, Vector2 p2, float point2Tan, out float a, out float b, out float c)
	{
		float x1 = p1.x;
		float y1 = p1.y;
		float x2 = p2.x;
		float y2 = p2.y;
		float k = point2Tan;
		float deltaY = y1 - y2; 
		float deltaX = x1 - x2;
		
		a = deltaY/(deltaX*deltaX) - k/deltaX;
		b = k - 2*a*x2;
		c = y1 - a*x1*x1 - b*x1;
	}
	
	public class TwoPhasePower2{
		
		Power2 run1;
		Power2 run2;
		float xRun1Run2;
		
		public TwoPhasePower2(){}
		
		public void init( float xRun1Run2, float joinTan){
			// run1 P1:(0,0) P2:(xRun1Run2, xRun1Run2),
			// run2 P1:(1,1),P2:(xRun1Run2, xRun1Run2)
			
			run1 = new Power2();
			run1.init( new Vector2( 0, 0), new Vector2( xRun1Run2, xRun1Run2), joinTan);
			run2 = new Power2();
			run2.init( new Vector2( 1, 1), new Vector2( xRun1Run2, xRun1Run2), joinTan);
			
			this.xRun1Run2 = xRun1Run2;
		}
		
		/// <summary>
		/// Below the join the first parabola is used, and from the join on the second. Both pass
		/// through (x, x) at the join with slope joinTan.
		/// </summary>
		public float interFun( float progress){
			if ( progress < xRun1Run2){ return run1.interFun( progress);}
			return run2.interFun( progress);
		}
	}	
	
	
	public class TriPhasePower2{
		Power2 start; // point1 must on point (0, 0)
		float xStartRun1;
		Power2 run1;
		
		float xRun1Run2;
		Power2 run2;
		
		public TriPhasePower2(){}
		
		public void init( Vector2 startEnd, float xRun1Run2){
			xStartRun1 = startEnd.x;
			this.xRun1Run2 = xRun1Run2;
			// The join slope is the tangent of the mean of two chord angles: origin to startEnd,
			// and startEnd to (1,1).
			float atan1 = Mathf.Atan2( startEnd.y, startEnd.x);
			float atan2 = Mathf.Atan2( 1-startEnd.y, 1-startEnd.x);
			float joinTan = Mathf.Tan(( atan1 + atan2)/2);
			start = new Power2();
			start.init( new Vector2( 0,0), startEnd, joinTan);
			
			Vector2 run1Start = new Vector2( xRun1Run2, 0);
			// run1Start lies on the straight line from startEnd to (1,1), at x equal to xRun1Run2.
			run1Start.y = ((1- startEnd.y)/(1-startEnd.x))*( xRun1Run2 - startEnd.x) + startEnd.y;
			run1 = new Power2();
			run1.init( run1Start, startEnd, joinTan);
			
			
			float a, b, c;
			Interpolation.getPower2ABC( run1Start, startEnd, joinTan, out a, out b, out c);
			// k is the derivative of the run1 parabola at run1Start, so run2 continues it with the
			// same slope.
			float k = 2 * a * run1Start.x + b;
			run2 = new Power2();
			run2.init( new Vector2( 1, 1), run1Start, k);
		}
		
		
		public float interFun( float progress){
			if ( progress < xStartRun1){ return start.interFun( progress);}
			if ( progress < xRun1Run2) { return run1.interFun( progress); }
			return run2.interFun( progress);
		}
		
	}
}
