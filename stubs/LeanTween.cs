// Stand-in for the game engine (not the engine itself): the LeanTween calls the scripts make,
// advanced by the host's frames.
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	public GameObject gameObject;
	public Vector3 from, to;
	public float time, passed;
}

public static class LeanTween
{
	internal static readonly List<LTDescr> tweens = new List<LTDescr>();

	// Moves the object's localPosition in a straight line from where it is to `to` over `time` seconds.
	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		var d = new LTDescr { gameObject = gameObject, from = gameObject.transform.localPosition, to = to, time = time };
		tweens.Add(d);
		return d;
	}

	internal static void Advance(float deltaTime)
	{
		foreach (var d in tweens.ToArray())
		{
			if (!d.gameObject) { tweens.Remove(d); continue; }
			d.passed += deltaTime;
			float t = d.time <= 0 ? 1 : Mathf.Clamp(d.passed / d.time, 0, 1);
			d.gameObject.transform.localPosition = Vector3.Lerp(d.from, d.to, t);
			if (t >= 1) tweens.Remove(d);
		}
	}
}
