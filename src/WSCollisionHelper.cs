/*
 * Answers 2D overlap tests between axis-aligned rectangles, given as a Rect or as a center and
 * size, and between circles. A circle meets a rectangle as its bounding square. Center-based
 * inputs are turned into corner-based rects in two shared static scratch Rects.
 */
using UnityEngine;

public static class WSCollisionHelper
{
	/// <summary>
	/// The center-based rect overloads reuse these two rects, so each call overwrites what the
	/// previous call left in them.
	/// </summary>
	static Rect sRectForCol1 = new Rect( 0, 0, 0, 0 );
	static Rect sRectForCol2 = new Rect( 0, 0, 0, 0 );
	
	public static bool Rect2Rect( Rect rc1, Rect rc2 )
	{
		// Touching edges count as apart: a rect ending at x = 10 and one starting at x = 10 do not
		// overlap.
		return !((rc1.xMin >= rc2.xMax) || (rc1.xMax <= rc2.xMin) || 
				 (rc1.yMin >= rc2.yMax) || (rc1.yMax <= rc2.yMin)); 
	}
	
	public static bool Rect2Rect( Vector3 pos1, Vector2 size1, Vector3 pos2, Vector2 size2 )
	{
		sRectForCol1.Set( pos1.x - size1.x * 0.5f, pos1.y - size1.y * 0.5f, size1.x , size1.y );
		sRectForCol2.Set( pos2.x - size2.x * 0.5f, pos2.y - size2.y * 0.5f, size2.x , size2.y );
		
		return !((sRectForCol1.xMin >= sRectForCol2.xMax) || (sRectForCol1.xMax <= sRectForCol2.xMin) ||
				 (sRectForCol1.yMin >= sRectForCol2.yMax) || (sRectForCol1.yMax <= sRectForCol2.yMin));
	}
	
	public static bool Circle2Circle( Vector3 pos1, float radius1, Vector3 pos2, float radius2 )
	{
		Vector3 gap = pos1 - pos2;
		gap.z = 0;
		float len = radius1 + radius2;
		// Touching counts as a hit: radii 3 and 1 with centers 4 apart give 16 <= 16, which
		// returns true.
		return gap.sqrMagnitude <= len*len;
	}
	
	public static bool Circle2Rect( Vector3 pos1, float radius1, Rect rc2 )
	{
		sRectForCol1.Set( pos1.x - radius1 , pos1.y - radius1 , radius1*2 , radius1*2 );
		return Rect2Rect( sRectForCol1, rc2 );
	}
	
	public static bool Circle2Rect( Vector3 pos1, float radius1, Vector3 pos2, Vector2 size2 )
	{
		sRectForCol1.Set( pos1.x - radius1 , pos1.y - radius1 , radius1*2 , radius1*2 );
		sRectForCol2.Set( pos2.x - size2.x * 0.5f, pos2.y - size2.y * 0.5f, size2.x , size2.y );
		return Rect2Rect( sRectForCol1, sRectForCol2 );
	}
}
