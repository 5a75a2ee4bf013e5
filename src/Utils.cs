using UnityEngine;

using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using UnityEngine.UI;
using System.Collections;
using PlatformIntegration;
using LegacyButton = UnityEngine.UI.Button;

/// <summary>
/// Different useful methods and extension methods.
/// Extension methods.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Do after end of frame.
	/// </summary>
	/// <returns>The after end of frame.</returns>
	/// <param name="mono">Mono.</param>
	/// <param name="finishInitialization">Finish initialization.</param>
	public static IEnumerator DoAfterEndOfFrame(this MonoBehaviour mono, Action finishInitialization)
	{
		// The action runs only if this is started as a coroutine. It fires once, after the current
		// frame has finished rendering.
		yield return new WaitForEndOfFrame();
		finishInitialization();
	}

    public static string ReplaceAtIndex(this string text, int index, char c)
    {
        var stringBuilder = new System.Text.StringBuilder(text);
        // Strings are immutable, so a copy is edited. An index outside 0..Length-1 throws
        // ArgumentOutOfRangeException.
        stringBuilder[index] = c;

        return stringBuilder.ToString();
    }

    /// <summary>
    /// This overload writes only to the Unity console. Only the Log.Level overload also calls
    /// Log.Record.
    /// </summary>
    public static void LogCat(string message, Log.Category category = Log.Category.Console, Log.Level level = Log.Level.Trivial)
    {
        Debug.Log("[" + category + "] " + message);
    }

    public static void LogCat(string message, Log.Level level)
    {
        // Save logs for Custom Settings editor window 
        Log.Record(Log.Category.Console, level, message);

        Debug.Log("[" + Log.Category.Console + "] " + message);
    }
    public static void LogCatNoTime(string message, Log.Category category = Log.Category.Console, Log.Level level = Log.Level.Trivial)
    {
        Debug.Log("[" + category + "] " + message);
    }
    /// <summary>
    /// Smooth damp with overshoot. 
    /// Helper functions implicitly imported from UnityVS
    /// </summary>
    /// <returns>The damp with overshoot.</returns>
    /// <param name="current">Current value.</param>
    /// <param name="target">Target value.</param>
    /// <param name="currentVelocity">Current velocity.</param>
    /// <param name="smoothTime">Smooth time.</param>
    /// <param name="maxSpeed">Max speed.</param>
    /// <param name="deltaTime">Delta time.</param>
    public static float SmoothDampWithOvershoot(
		float current,
		float target,
		ref float currentVelocity,
		float smoothTime,
		float maxSpeed,
		float deltaTime)
	{
		// Keeps 2 / smoothTime finite when smoothTime is zero or negative.
		smoothTime = Mathf.Max(0.0001f, smoothTime);
		var num1 = 2.0f / smoothTime;
		var num2 = num1 * deltaTime;  
		// This approximates exp(-num2). For example, num2 = 0.5 gives 1 / 1.649 = 0.606, close to
		// e^-0.5 = 0.6065.
		var num3 = 1.0f / (1.0f + num2 + 0.48f * num2 * num2 + 0.235f * num2 * num2 * num2);
		var num4 = current - target;
		var num5 = target;
		var num6 = maxSpeed * smoothTime;
		// Limits the distance handled in one step to maxSpeed * smoothTime. For example, speed 10
		// and time 0.5 give at most 5 units.
		num4 = Mathf.Clamp(num4, -num6, num6);
		target = current - num4;
		var num8 = (currentVelocity + num1 * num4) * deltaTime;
		currentVelocity = (currentVelocity - num1 * num8) * num3; 
		// Nothing clamps the result to the original target afterwards, so it can pass the target
		// and swing back.
		var num9 = target + (num4 + num8) * num3;  
		return num9;
	}

        ///for those who cant be 3d !!!!
	public static float DistXZ(Vector3 point1, Vector3 point2)
	{
		// Vector3 is a struct, so zeroing y here leaves the caller's points unchanged. Only
		// horizontal distance counts.
		point1.y = 0;
		point2.y = 0;
		return Vector3.Distance(point1, point2);
	}


	/// <summary>
	/// Unshares a mesh and sets its vertex colors
	/// </summary>
	public static void UnshareMesh(SkinnedMeshRenderer skin, Color vertexColor)
	{
		// The copy stops the color write from reaching other renderers that share the original
		// mesh. Nothing here destroys the copy.
		Mesh m = GameObject.Instantiate(skin.sharedMesh) as Mesh;
		skin.sharedMesh = m;

		Color[] colors = new Color[m.vertexCount];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = vertexColor;
		}

		skin.sharedMesh.colors = colors;
	}

	/// <summary>
	/// Paint places in skin.sharedMesh with random value on red channel.
	/// Should be unique for each object!
	/// </summary>
	/// <param name="skin">SkinnedMeshRenderer with restored skinning to skeleton.</param>
	/// <param name="amount">[0..1].</param>
	public static void PaintVCRnd(SkinnedMeshRenderer skin, float amount)
	{
		// Mesh.colors returns a copy, so the array must be assigned back. Additions are not
		// clamped, so red can exceed 1.
		var colors = skin.sharedMesh.colors;
		for (var i = 0; i < colors.Length; i++)
		{
			colors[i] += new Color(UnityEngine.Random.value * amount, 0, 0);
		}
		skin.sharedMesh.colors = colors;
	}


	/// <summary>
	/// Projects the point to the circle.
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="point">Point.</param>
	/// <param name="circleCenter">Circle center.</param>
	/// <param name="radius">Radius.</param>
	public static Vector3 ProjectPointToCircle(Vector3 point, Vector3 circleCenter, float radius)
	{
		var vec = point - circleCenter;
		vec.y = 0;
		// If the point sits straight above or below the center, this gives a zero vector and the
		// result is the center at the point's height.
		vec.Normalize();
		vec *= radius;
		var result = circleCenter + vec;
		result.y = point.y;
		return result;
	}

	/// <summary>
	/// Gets clip from a random set.
	/// </summary>
	/// <returns>The clip.</returns>
	/// <param name="set">Set.</param>
	public static AudioClip RndClip(AudioClip[] set)
	{
		// The integer Random.Range excludes its upper bound. An empty array throws here.
		return set[UnityEngine.Random.Range(0, set.Length)];
	}



	/// <summary>
	/// Converts m/s to km/h
	/// </summary>
	/// <returns>The K MH.</returns>
	/// <param name="speed">Speed in m/s</param>
	public static float MsToKMH(float speed)
	{
		// For example, 10 m/s * 3600 / 1000 = 36 km/h.
		return speed * 3600 / 1000;
	}

	/// <summary>
	/// Converts km/h to m/s
	/// </summary>
	/// <returns>The S.</returns>
	/// <param name="speed">Speed in km/h</param>
	public static float KMHToMS(float speed)
	{
		return speed * 1000 / 3600;
	}

    public static float SmootherStep(float x)
    {
        // Maps 0 to 0, 0.5 to 0.5 and 1 to 1, with zero slope at both ends. Input is not clamped
        // to 0..1.
        return 6f*Mathf.Pow(x, 5) - 15f*Mathf.Pow(x, 4) + 10f*Mathf.Pow(x, 3);
    }


	/// <summary>
	/// Recalculates the tangents of mesh.
	/// </summary>
	/// <param name="theMesh">The mesh.</param>
	public static void CalcTangents(Mesh theMesh)
	{
		//Get Data
		int meshVertexCount = theMesh.vertexCount;
		// These getters return copies. The normals and uv arrays must have one entry per vertex.
		Vector3[] verts = theMesh.vertices;
		Vector3[] normals = theMesh.normals;
		Vector2[] UV = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int triangleCount = triangles.Length / 3;

		//Tangents
		Vector4[] tangents = new Vector4[meshVertexCount];         // Final Tangents
		Vector3[] tan1 = new Vector3[meshVertexCount];             // Temporary Tangent Data
		Vector3[] tan2 = new Vector3[meshVertexCount];             // Temporary Bitangent Data
		int tri = 0;

		for (int idx = 0; idx < triangleCount; idx++)
		{
			int i1 = triangles[tri];
			int i2 = triangles[tri + 1];
			int i3 = triangles[tri + 2];

			Vector3 v1 = verts[i1];
			Vector3 v2 = verts[i2];
			Vector3 v3 = verts[i3];

			Vector2 w1 = UV[i1];
			Vector2 w2 = UV[i2];
			Vector2 w3 = UV[i3];

			float x1 = v2.x - v1.x;
			float x2 = v3.x - v1.x;
			float y1 = v2.y - v1.y;
			float y2 = v3.y - v1.y;
			float z1 = v2.z - v1.z;
			float z2 = v3.z - v1.z;

			float s1 = w2.x - w1.x;
			float s2 = w3.x - w1.x;
			float t1 = w2.y - w1.y;
			float t2 = w3.y - w1.y;

			// If a triangle's UVs have zero area, the divisor is zero and r becomes infinite.
			float r = 1.0f / (s1 * t2 - s2 * t1);

			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

			// Per-vertex sums let a shared vertex blend the directions of all its triangles.
			tan1[i1] += sdir;
			tan1[i2] += sdir;
			tan1[i3] += sdir;

			tan2[i1] += tdir;
			tan2[i2] += tdir;
			tan2[i3] += tdir;

			tri += 3;
		}

		for (int idx = 0; idx < meshVertexCount; idx++)
		{
			Vector3 n = normals[idx];
			Vector3 t = tan1[idx];

			// Removes the normal's component from the tangent, then normalizes both.
			Vector3.OrthoNormalize(ref n, ref t);
			tangents[idx].x = t.x;
			tangents[idx].y = t.y;
			tangents[idx].z = t.z;

			// w holds the handedness, ±1, so a shader can rebuild the bitangent as cross(n, t) *
			// w. Mirrored UVs give -1.
			tangents[idx].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[idx]) < 0.0f) ? -1.0f : 1.0f;
		}

		theMesh.tangents = tangents;
	}

	public static bool IsLayerInMask(int layer, int mask)
	{
		// The layer must be 0..31. For example, layer 3 tests bit value 8.
		return ((1 << layer) & mask) != 0;
	}

	public static float LeanAngleOfForward(Vector3 fwd, Vector3 trackPlaneForward)
	{
		var y = fwd.y;
		var x = Vector3.Dot(trackPlaneForward, fwd);
		// Returns degrees in (-180, 180]. The result is positive when fwd points upward.
		var angle = Mathf.Rad2Deg * Mathf.Atan2(y, x);
		return angle;
	}

	public static IEnumerator WaitForRealTime(float delay)
	{
		while (true)
		{
			// Real time keeps counting while Time.timeScale is 0. The outer loop runs only once.
			float pauseEndTime = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < pauseEndTime)
			{
				yield return 0;
			}
			break;
		}
	}


	// ######################################################################
	// RandomStringsMethods
	// This functions provide work with random strings based on random array
	// ######################################################################

	static List<string> rndStringsUsed = null;


	/// <summary>
	/// Clears the history of strings already used.
	/// </summary>
	public static void ClearRndStrings()
	{
		if (rndStringsUsed != null) rndStringsUsed.Clear();
	}

	/// <summary>
	/// Rnds the string from set. 
	/// Tries to return the string that isn't in use at the moment.
	/// If all strings are in use it will return the first that is freed.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="strings">Strings.</param>
	public static string RndStringUnique(List<string> strings)
	{
		// init list on first use
		if (rndStringsUsed == null)
		{
			rndStringsUsed = new List<string>();
		}

		string result = string.Empty;
		List<string> freeStrings = new List<string>();
		int minIndex = int.MaxValue;

		// search for unique strings
		foreach (string str in strings)
		{
			if (!rndStringsUsed.Contains(str))
			{
				freeStrings.Add(str);
			}
			else
			{
				// Tracks the oldest history position among this set's strings.
				minIndex = Mathf.Min(minIndex, rndStringsUsed.IndexOf(str));
			}
		}

		// unique string isn't found - use closest to free
		if (freeStrings.Count == 0)
		{
			// When the whole set is used, the oldest is reused and the set's history is dropped.
			// The reused string is then re-added below. An empty list reaches here with minIndex
			// still int.MaxValue.
			result = rndStringsUsed[minIndex];

			// clear string history
			foreach (string str in strings)
			{
				rndStringsUsed.Remove(str);
			}
		}
		// unique string found
		else
		{
			result = freeStrings[UnityEngine.Random.Range(0, freeStrings.Count)];
		}

		// add choosed string to history
		rndStringsUsed.Add(result);

		// return string
		return result;
	}

	public static void SetEmission(ParticleSystem ps, bool isOn)
	{
		// The emission module is a struct proxy, so setting enabled writes through without
		// reassigning.
		var em = ps.emission;
		em.enabled = isOn;
	}
}
