// Stands in for iTween (Bob Berkebile's tweening plug-in): MoveTo, ShakePosition and Stop. Each
// tween is an iTween component on the moved object, doing its motion in Update with
// Time.deltaTime and removing itself when done, as iTween does.

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running tween on its object: a move to a world position (iTween's default easeOutExpo) or
/// a shake that dies down over its time and then puts the object back.
/// </summary>
public class iTween : MonoBehaviour
{
	private enum Kind
	{
		Move,
		Shake
	}

	private static readonly System.Random m_random = new System.Random(1);

	private Kind m_kind;
	private float m_time;
	private float m_elapsed;
	private bool m_started;
	private bool m_done;
	private Vector3 m_from;
	private Vector3 m_to;
	private Vector3 m_amount;

	/// <summary>
	/// Moves target to the world position over time seconds; a move already running on it stops.
	/// </summary>
	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		StopAll(target, Kind.Move);
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = Kind.Move;
		tween.m_to = position;
		tween.m_time = time;
	}

	/// <summary>
	/// Shakes target locally (the game always passes args["islocal"] true) by up to args["amount"]
	/// (Vector3) on each axis for args["time"] seconds, then puts it back. A shake already
	/// running on it ends first, so the object goes back to where it rested.
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		StopAll(target, Kind.Shake);
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = Kind.Shake;
		tween.m_amount = (Vector3)args["amount"];
		tween.m_time = Convert.ToSingle(args["time"]);
	}

	/// <summary>
	/// Stops every tween on target where it is (a shake puts its object back).
	/// </summary>
	public static void Stop(GameObject target)
	{
		StopAll(target, null);
	}

	private static void StopAll(GameObject target, Kind? kind)
	{
		foreach(iTween tween in target.GetComponents<iTween>())
		{
			if(!tween.m_done && (kind == null || tween.m_kind == kind))
			{
				tween.Finish();
			}
		}
	}

	void Update()
	{
		if(m_done)
		{
			return;
		}
		if(!m_started)
		{
			m_started = true;
			m_from = m_kind == Kind.Shake ? transform.localPosition : transform.position;
		}

		m_elapsed += Time.deltaTime;
		float t = m_time > 0f ? Mathf.Clamp(m_elapsed / m_time, 0f, 1f) : 1f;
		if(t >= 1f)
		{
			if(m_kind == Kind.Move)
			{
				transform.position = m_to;
			}
			Finish();
		}
		else if(m_kind == Kind.Move)
		{
			float eased = 1f - (float)Math.Pow(2, -10 * t);
			transform.position = Vector3.Lerp(m_from, m_to, eased);
		}
		else
		{
			float left = 1f - t;
			Vector3 offset = new Vector3(Jitter(m_amount.x * left), Jitter(m_amount.y * left), Jitter(m_amount.z * left));
			transform.localPosition = m_from + offset;
		}
	}

	/// <summary>
	/// Ends this tween: a started shake puts its object back; the component goes at the end of the frame.
	/// </summary>
	private void Finish()
	{
		if(m_kind == Kind.Shake && m_started)
		{
			transform.localPosition = m_from;
		}
		m_done = true;
		Destroy(this);
	}

	private static float Jitter(float amount)
	{
		return (float)(m_random.NextDouble() * 2.0 - 1.0) * amount;
	}
}
