/*
 * Double-precision 2D points and vectors, plus static helpers for proximity tests and for sampling
 * points along a segment. Init must run before GetPointsBetween. GetPointsBetween writes into the
 * shared 100-entry TempPoints buffer and returns the index of the last entry written. Callers read
 * TempPoints up to that index before the next call overwrites it.
 */
using System;
using UnityEngine;

public struct Point
{
    public double X;
    public double Y;
    
    public Point(double px, double py)
    {
        X = px;
        Y = py;
    }
}

public struct AdvancedVector2
{
    public double X;
    public double Y;

	public AdvancedVector2(Point p) : this(p.X,p.Y) {}
    public AdvancedVector2(double x, double y)
    {
        X = x;
        Y = y;
    }

	/// <summary>
	/// Divides by Length, so a zero vector yields NaN components.
	/// </summary>
	public AdvancedVector2 UnitVector
    {
        get { return this / Length; }
	}

	public double Length {
	    get { 
	        double xPow = Math.Pow(X,2);
	        double yPow = Math.Pow(Y,2);
	        return Math.Sqrt(xPow + yPow);
	    }
	}
	
	public override string ToString ()
    {
        return string.Format ("[{0}, {1}]", X, Y);    
    }

	/// <summary>
	/// Returns b minus a, so the a - b in CalculatePoint points from a toward b.
	/// </summary>
	public static AdvancedVector2 operator - (AdvancedVector2 a, AdvancedVector2 b) { return new AdvancedVector2( b.X - a.X, b.Y - a.Y); }
	public static AdvancedVector2 operator + (AdvancedVector2 a, AdvancedVector2 b) { return new AdvancedVector2( b.X + a.X, b.Y + a.Y); }

    public static AdvancedVector2 operator * (AdvancedVector2 a, double d) { return new AdvancedVector2( a.X * d, a.Y * d); }
    public static AdvancedVector2 operator / (AdvancedVector2 a, double d) { return new AdvancedVector2( a.X / d, a.Y / d); }

	/// <summary>
	/// Truncates toward zero: (2.7, -1.5) becomes (2, -1).
	/// </summary>
	public static implicit operator Point (AdvancedVector2 a) { return new Point((int)a.X, (int)a.Y);}
}

public class VectorUtils {
    
	/// <summary>
	/// Default tolerance for the overloads that take no margin.
	/// </summary>
	private static float REACH_MARGIN = 0.03f;
	private static int POINTS_BETWEEN_CAPACITY = 100;

	private static Point[] m_TempPoints;
	public static Point[] TempPoints {
		get { return m_TempPoints; }
	}

	private static AdvancedVector2 m_TempVector1 = new AdvancedVector2();
	private static AdvancedVector2 m_TempVector2 = new AdvancedVector2();
	
	public static void Init(){
		m_TempPoints = new Point[POINTS_BETWEEN_CAPACITY];
		for (int i = 0,cnt = m_TempPoints.Length; i < cnt; i++){
			m_TempPoints[i] = new Point();
		}
	}

	public static bool IsNearTargetPosition( Vector3 currentVector, Vector3 targetVector )
	{
		return IsNearTargetPosition( currentVector, targetVector, REACH_MARGIN );
	}
	
	/// <summary>
	/// Inclusive per-axis box test: with a margin of 0.03, an axis off by exactly 0.03 still counts
	/// as near.
	/// </summary>
	public static bool IsNearTargetPosition( Vector3 currentVector, Vector3 targetVector, float reachMargin ){

		float curX = currentVector.x;
		float curY = currentVector.y;
		float curZ = currentVector.z;
		
		float tarX = targetVector.x;
		float tarY = targetVector.y;
		float tarZ = targetVector.z;
		
		if( ( ( curX >= tarX-reachMargin ) && ( curX <= tarX+reachMargin ) ) &&
		   ( ( curY >= tarY-reachMargin ) && ( curY <= tarY+reachMargin ) ) &&
		   ( ( curZ >= tarZ-reachMargin ) && ( curZ <= tarZ+reachMargin ) ) )
		{
			return true;
		}
		return false;
	}
	
	public static bool IsNearTargetRotation( Quaternion currentRotation, Quaternion targetRotation )
	{
		return IsNearTargetRotation( currentRotation, targetRotation, REACH_MARGIN );
	}
	
	/// <summary>
	/// Compares only the absolute x, y and z components; w is ignored and signs are dropped.
	/// </summary>
	public static bool IsNearTargetRotation( Quaternion currentRotation, Quaternion targetRotation, float reachMargin )
	{
		float curX = Mathf.Abs( currentRotation.x );
		float curY = Mathf.Abs( currentRotation.y );
		float curZ = Mathf.Abs( currentRotation.z );
		
		float tarX = Mathf.Abs( targetRotation.x );
		float tarY = Mathf.Abs( targetRotation.y );
		float tarZ = Mathf.Abs( targetRotation.z );
		
		if( ( ( curX >= tarX-reachMargin ) && ( curX <= tarX+reachMargin ) ) &&
		   ( ( curY >= tarY-reachMargin ) && ( curY <= tarY+reachMargin ) ) &&
		   ( ( curZ >= tarZ-reachMargin ) && ( curZ <= tarZ+reachMargin ) ) )
		{
			return true;
		}
		return false;
	}

	public static int GetPointsBetween(Point a, Point b){
		return GetPointsBetween(a, b, 1);
	}

	/// <summary>
	/// Steps i from 0 by margin while i is below the length, storing one point per step. For
	/// example, a=(0,0), b=(3,4) and margin 1 give length 5 and the points (0,0), (0,0), (1,1),
	/// (1,2), (2,3), returning 4. Returns -1 when a equals b.
	/// </summary>
	public static int GetPointsBetween(Point a, Point b, int margin){
		double length = LengthOfHypotenuse( a, b );
		m_TempVector1.X = a.X;
		m_TempVector1.Y = a.Y;
		m_TempVector2.X = b.X;
		m_TempVector2.Y = b.Y;
		
		int arrayPos = -1;
		for (int i = 0 ; i < length ; i += margin){
			// Steps beyond the 100-slot capacity are skipped, so the returned index is at most 99.
			if ( arrayPos < POINTS_BETWEEN_CAPACITY-1){
				arrayPos++;
				Point point = CalculatePoint(m_TempVector1, m_TempVector2, i);
				m_TempPoints[arrayPos] = point;
			}
		}
		
		return arrayPos;
	}
	
	public static double LengthOfHypotenuse(Point a, Point b){
		double dx2 = Math.Pow((a.X - b.X), 2);
		double dy2 = Math.Pow((a.Y - b.Y), 2);
		return Math.Sqrt(dx2 + dy2);
	}
	
	/// <summary>
	/// Moves distance units from a toward b; the implicit Point conversion truncates the result to
	/// whole coordinates.
	/// </summary>
	private static Point CalculatePoint(AdvancedVector2 a, AdvancedVector2 b, int distance){
		AdvancedVector2 c = (a - b);
		AdvancedVector2 res = a + c.UnitVector * distance;
		return res;
	}

}
