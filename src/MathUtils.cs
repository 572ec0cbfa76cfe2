using UnityEngine;
using System;
using System.Collections.Generic;

public class PathPoint
{
	public float x;
	public float y;
	public float width;
}	

public class MathUtils 
{
	public static float E = 2.7182817f;
	
	/// <summary>
	/// Rotates a Vector3 by degrees around Z axis
	/// </summary>
	/// <param name='toRotate'>
	/// To rotate.
	/// </param>
	/// <param name='degrees'>
	/// Degrees.
	/// </param>
	public static Vector3 RotateZ(Vector3 toRotate, float degrees)
	{
		// Degrees to radians, then a standard 2D rotation matrix; z is left as is.
		degrees = (Mathf.PI * degrees)/180;
		float tempX = (Mathf.Cos(degrees) * toRotate.x) - (Mathf.Sin(degrees) * toRotate.y);
		float tempY = (Mathf.Sin(degrees) * toRotate.x) + (Mathf.Cos(degrees) * toRotate.y);
		toRotate.x = tempX;
		toRotate.y = tempY;	
		return toRotate;
	}
	
	/// <summary>
	/// Returns the angle between 2 vectors
	/// </summary>
	/// <returns>
	/// The between.
	/// </returns>
	/// <param name='a'>
	/// A.
	/// </param>
	/// <param name='b'>
	/// B.
	/// </param>
	public static float AbsoluteAngleBetween(Vector3 a, Vector3 b)
	{
		a.Normalize();
		b.Normalize();
		// Rotating a by 90 degrees gives its perpendicular, so atan2(perp·b, a·b) is the signed
		// angle from a to b in -180..180, positive counter-clockwise.
		Vector3 temp = RotateZ(a,90);
		return Mathf.Atan2(Vector3.Dot(temp, b), Vector3.Dot(a,b)) /Mathf.PI *180;
	}
	public static float SmoothStep(float min, float max, float t)
	{		
		// Equals min at t=0 and max at t=1 along a half cosine; for min 0, max 10, t 0.5 it gives
		// 5.
		return max - (max - min) * 0.5f - (Mathf.Cos(Mathf.PI * t) * ((max - min) * 0.5f));
	}
	
	public static float SmoothStepDerivative(float min, float max, float t)
	{			
		// The derivative of SmoothStep with respect to t; zero at both ends.
		return Mathf.Sin(Mathf.PI * t) * ((max - min) * 0.5f) * Mathf.PI;
	}
	
	public static Vector3 ImpedededVectorDirection(Vector3 movement, Vector3 surfaceNormal)
	{
		
		// Removes the component of movement along the normal, leaving the sliding direction; the
		// result is not renormalised.
		return ( movement.normalized - ((surfaceNormal.normalized) * Vector3.Dot(movement.normalized,surfaceNormal.normalized)));		
	}
	
	public static Vector3 GetPointOnRectangle(Vector3 center, float width, float height, Vector3 targetPoint)
	{		
		float dist_x = targetPoint.x - center.x;
		float dist_y = targetPoint.y - center.y;
		
		float x,y;
		
		// Compares the target's slope with the rectangle's aspect to pick which edge the ray from
		// the centre crosses.
		float ratio = (width/height);
		// If dist_y is zero this divides to infinity and the vertical edge branch is taken.
		float slope = Mathf.Abs(dist_x/dist_y);
		if (slope > ratio)
		{
			x = width * 0.5f;
			if (dist_x < 0)
			{
				x *= -1;
			}
			// Scales the offset so x lands on the edge; for a 4x2 box and target (4,1) it gives
			// (2,0.5).
			y = dist_y * (x/dist_x);
		}
		else
		{
			y = height * 0.5f;
			if (dist_y < 0)
			{
				y *= -1;
			}
			x = dist_x * (y/dist_y);
		}
		return (center + new Vector3(x, y));
	}
	
	/// <summary>
	/// Cosh(t).
	/// </summary>
	/// <returns>The cos.</returns>
	/// <param name="t">T.</param>
	public static float Cosh(float t)
	{
		return 0.5f * (Mathf.Pow(E,t) + Mathf.Pow(E,-t));
	}

	/// <summary>
	/// Shuffle a generic(in place).
	/// </summary>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void Shuffle<T>(ref List<T> list)
	{  
	    // A new unseeded generator per call; two calls within the same clock tick can shuffle
	    // identically.
	    System.Random rng = new System.Random();  
		int n = list.Count;  
	    // Fisher-Yates: each step swaps position n with a random index in 0..n.
	    while (n > 1) {  
	        n--;  
	        int k = rng.Next(n + 1);  
	        T value = list[k];  
	        list[k] = list[n];  
	        list[n] = value;  
	    }  
	}
	
	/// <summary>
	/// Sorts a given list of Vector3 according the their distance from the passed position - ascending.
	/// </summary>
	/// <returns>The distance ascending.</returns>
	/// <param name="list">The list we want to sort.</param>
	/// <param name="refPos">The position that we want to compare the lists vector with.</param>
	public static List<Vector3> SortDistanceAscending(List<Vector3> list, Vector3 refPos)
	{
	    // Bubble sort in place; the same list is returned, and an empty or single list passes
	    // through unchanged.
	    bool swapped = false;
	    do
	    {
	        swapped = false;
	        for (int index = 0; index < (list.Count - 1); ++index)
	        {
	            if (Vector3.Distance(list[index], refPos) > Vector3.Distance(list[index + 1], refPos))
	            {
	                // Swap values.
	                Vector3 temp = list[index];
	                list[index] = list[index + 1];
	                list[index + 1] = temp;
	
	                swapped = true;
	            }
	        }
	    }
	    while (swapped);
	
	    return list;
	}

	/// <summary>
	/// Sorts a given list of Vector3 according the their distance from the passed position - descending.
	/// </summary>
	/// <returns>The distance descending.</returns>
	/// <param name="list">The list we want to sort.</param>
	/// <param name="refPos">The position that we want to compare the lists vector with.</param>
	public static List<Vector3> SortDistanceDescending(List<Vector3> list, Vector3 refPos)
	{
	    bool swapped = false;
	    do
	    {
	        swapped = false;
	        for (int index = 0; index < (list.Count - 1); ++index)
	        {
	            if (Vector3.Distance(list[index], refPos) < Vector3.Distance(list[index + 1], refPos))
	            {
	                // Swap values.
	                Vector3 temp = list[index];
	                list[index] = list[index + 1];
	                list[index + 1] = temp;
	
	                swapped = true;
	            }
	        }
	    }
	    while (swapped);
	
	    return list;
	}
	
	/// <summary>
	/// Smooths values between v1 and v2 following the Cos curve.
	/// </summary>
	/// <param name='v1'>
	/// Value 1.
	/// </param>
	/// <param name='v2'>
	/// Value 2.
	/// </param>
	/// <param name='a'>
	/// Current percent.
	/// </param>
	/// <returns>
	/// The interpolated value.
	/// </returns>
	public static float CosInterpolate(float v1, float v2, float a)
	{
		float ft = a * Mathf.PI;
		// f runs 0..1 along a half cosine, easing in and out of v1 and v2.
		float f = (1.0f - Mathf.Cos(ft)) * 0.50f;
		return  v1*(1.0f - f) + v2*f;
	}
	
	/// <summary>
	/// Smooths values between v1 and v2 following the Sin curve.
	/// </summary>
	/// <param name='v1'>
	/// Value 1.
	/// </param>
	/// <param name='v2'>
	/// Value 2.
	/// </param>
	/// <param name='a'>
	/// Current percent.
	/// </param>
	public static float SinInterpolate(float v1, float v2, float a)
	{
		float ft = a * Mathf.PI;
		// With sine, f is 0.5 at both ends and 0 at a=0.5, so it does not move from v1 to v2.
		float f = (1.0f - Mathf.Sin(ft)) * 0.50f;
		return  v1*(1.0f - f) + v2*f;
	}
	/// <summary>
	/// Gets the point on path.
	/// </summary>
	/// <returns>
	/// The point on path.
	/// </returns>
	/// <param name='pathPoints'>
	/// Path points.
	/// </param>
	/// <param name='transform'>
	/// Transform.
	/// </param>
	/// <param name='y'>
	/// Y.
	/// </param>
	/// <param name='retVal'>
	/// Return value.
	/// </param>
	public static PathPoint GetPointOnPath(List<PathPoint> pathPoints, Transform transform, float y, ref PathPoint retVal)
	{
		retVal.x = transform.position.x;
		retVal.y = y;
		retVal.width = 1;
		
		// Assumes points are evenly spaced and ordered by decreasing y; at least two are needed.
		float spacing = (pathPoints[0].y - pathPoints[1].y);
		// Index of the first point at or below y, the lower end of its segment; a y at or above
		// the first point gives 0 or a negative index.
		int start = Mathf.CeilToInt((pathPoints[0].y - y)/spacing);
		PathPoint a,b;
		if(start <= 0)
		{
			retVal.x = pathPoints[0].x;
			retVal.width = pathPoints[0].width;
		}
		else if(start < pathPoints.Count)
		{
			a = pathPoints[start-1];
			b = pathPoints[start];

			// d is 0 at b and 1 at a, so the interpolation runs from b's values toward a's.
			float d = (y - b.y) / (a.y - b.y);
			
			retVal.x = MathUtils.CosInterpolate(b.x, a.x, d);
			retVal.width = MathUtils.CosInterpolate(b.width, a.width, d);
		}
		else
		{
			retVal.x = pathPoints[pathPoints.Count-1].x;
			retVal.width = pathPoints[pathPoints.Count-1].width;
		}
		
		return retVal;
	}
	
	public static Vector3 GetVectorOnPath(List<PathPoint> pathPoints, Transform transform, float y, ref PathPoint a, ref PathPoint b, ref PathPoint c)
	{
		// Samples one unit either side of y; only the a-to-b direction is returned.
		GetPointOnPath(pathPoints, transform, y-1, ref a);
		GetPointOnPath(pathPoints, transform, y, ref b);
		GetPointOnPath(pathPoints, transform, y+1, ref c);
		
		Vector3 ab;
		ab.x = b.x - a.x;
		ab.y = b.y - a.y;
		
		Vector3 bc;
		bc.x = c.x - b.x;
		bc.y = c.y - b.y;
		ab.z = bc.z = 0;
		
		return ab.normalized;
	}
    
}
