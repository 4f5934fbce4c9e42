/*
 * Static helpers for Unity code: name searches up or down a Transform hierarchy, a random integer
 * avoiding a given value, arc and Catmull-Rom position interpolation, scaled velocity and
 * digit-grouped formatting. They share no state and need no call order.
 */
using UnityEngine;

/// <summary>
/// ユーティリティ
/// </summary>
public class Util : MonoBehaviour
{

    /// <summary>
    /// Preorder depth-first search: the node is checked before its children, so the first match in
    /// that order is returned, or null if none.
    /// </summary>
    public static Transform SearchHierarchyForNode(Transform current, string name)
    {
        if (current.name == name)
        {
            return current;
        }
        
        for (int i = 0; i < current.childCount; ++i)
        {
            Transform result = SearchHierarchyForNode(current.GetChild(i), name);
            if (result != null)
            {
                return result;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Checks the node itself, then each ancestor, returning the nearest match or null past the
    /// root.
    /// </summary>
    public static Transform SearchHierarchyForNodeParent(Transform current, string name)
    {
        if (current.name == name)
        {
            return current;
        }

        if (current.parent)
        {
            Transform result = SearchHierarchyForNodeParent(current.parent, name);
            if (result != null)
            {
                return result;
            }
        }
        
        return null;
    }

	/// <summary>
	/// ランダムにする
	/// </summary>
	public static int RandomCount(int random, int min, int max)
	{
		int randomCount = 0;
		
		do
		{
			// Integer Random.Range excludes max, so the range needs a value other than random or
			// the loop never ends.
			randomCount = Random.Range(min, max); 
		}
		while(random == randomCount);
		
		return randomCount;
	}
	
	public static Vector3 CircleTweenXYPlane(
        Vector3 start, 
        Vector3 end, 
        float t,
        bool isCW)
    {
        if (!isCW)
        {
            Vector3 tmp = start;
            start = end;
            end = tmp;
        }

        Vector3 cen = (start + end) * 0.5f;
        Vector3 startDir = (start - cen);
        Vector3 endDir = (end - cen);
        startDir.Normalize();
        endDir.Normalize();

        // Angles run in degrees from +Y toward +X within [0, 360); the cross term reduces to the
        // direction's x, picking the sign.
        float dot = Vector3.Dot(Vector3.up, startDir);
        float rad = Mathf.Acos(dot);
        float cross = Vector3.up.y * startDir.x - -Vector3.up.x * startDir.y;
        rad = cross > 0 ? rad : -rad;
        float startCircleRad = rad * Mathf.Rad2Deg;
        startCircleRad = (startCircleRad >= 0) ? startCircleRad : 360.0f + startCircleRad;

        dot = Vector3.Dot(Vector3.up, endDir);
        rad = Mathf.Acos(dot);
        cross = Vector3.up.y * endDir.x - -Vector3.up.x * endDir.y;
        rad = cross > 0 ? rad : -rad;
        float endCircleRad = rad * Mathf.Rad2Deg;
        endCircleRad = (endCircleRad >= 0) ? endCircleRad : 360.0f + endCircleRad;

        float interpolationRad;
        if (isCW)
        {
            if (endCircleRad < startCircleRad)
            {
                endCircleRad += 360;
            }

            // Example: start (0,1,0), end (0,-1,0) clockwise give angles 0 and 180, so t = 0.5
            // yields 90 degrees, point (1,0,0).
            interpolationRad = Mathf.Lerp(startCircleRad, endCircleRad, t); 
        }
        else
        {
            // Counterclockwise lowers the original end's angle by 360 if needed, so interpolation
            // decreases from the original start's angle.
            if (startCircleRad > endCircleRad)
            {
                startCircleRad -= 360;
            }

            interpolationRad = Mathf.Lerp(endCircleRad, startCircleRad, t); 
        }
        
        Vector3 interpolationVec
            = new Vector3(
                Mathf.Sin(interpolationRad * Mathf.Deg2Rad),
                Mathf.Cos(interpolationRad * Mathf.Deg2Rad),
                0) * ((start - cen).magnitude);

        return cen + interpolationVec;
    }

	public static float CatmullRomSplineFloat(float p0, float p1, float p2, float p3, float t)
	{
		// Uniform Catmull-Rom form: yields p1 at t = 0 and p2 at t = 1; p0 and p3 shape tangents.
		float ret 
			= 0.5f
				* ((2 * p1)
				+ (-p0 + p2) * t
				+ (2 * p0 - 5 * p1 + 4 * p2 - p3) * t * t
				+ (-p0 + 3 * p1 - 3 * p2 + p3) * t * t * t);

        return ret;
	}
	
	public static Vector3 CatmullRomSplineVector3(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3, float t)
	{
		Vector3 ret
			= new Vector3(CatmullRomSplineFloat(v0.x, v1.x, v2.x, v3.x, t),
						  CatmullRomSplineFloat(v0.y, v1.y, v2.y, v3.y, t),
						  CatmullRomSplineFloat(v0.z, v1.z, v2.z, v3.z, t));
		return ret;
	}
	
	public static Vector3 GetVelocityVector3(Vector3 dir, float velocity)
	{
		return dir.normalized * velocity;
	}
	
	/// <summary>
	/// 桁区切りにする数値
	/// </summary>
	/// <param name="number">桁区切りにしたい数値</param>
	public static string NumberToRestNumber(int number)
	{
		// Groups thousands with the current culture's separator and keeps one digit minimum, so
		// 1234567 gives 1,234,567 and 0 gives 0.
		return string.Format("{0:#,##0}", number);
	}
}
