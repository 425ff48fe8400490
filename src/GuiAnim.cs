/*
 * Slides a UI object between a show position captured in Awake and a hide position that is either
 * absolute or an offset from it, in world or local space. Show and Hide set the direction and
 * enable the component; Update eases toward the target and disables the component on arrival, so
 * nothing runs while it is idle. Timing uses real time, so panels still move while the game is
 * paused.
 */
using UnityEngine;

public class GuiAnim : MonoBehaviour
{
	[HideInInspector]
	public Vector3 showPos,hidePos;
	public bool useLocalPos;

	private Transform trans;

	[HideInInspector]
	public Vector3 showPosLocal,hidePosLocal;
	private float tmpTime,deltaTime;
	public float speed = .5f;

	public Vector3 hideOrDeltaPos;
	public bool delta;
	public bool hideAtAwake,showAnimAtAwake;
	public bool show;

	private bool awaked;

	void Awake ()
	{
		awaked = true;
		trans = transform;
		showPos = trans.position;
		showPosLocal = trans.localPosition;

		// In local mode the local hide position is kept in hidePos until Start copies it into
		// hidePosLocal, which Update reads.
		if (useLocalPos)
		{
			if (delta)
				hidePos = showPosLocal + hideOrDeltaPos;
			else
				hidePos = hideOrDeltaPos;
			// The hide position keeps the show position's z, so only x and y animate.
			hidePos.z = showPosLocal.z;

			if (hideAtAwake)
			{
				show = false;
				trans.localPosition = hidePos;
			}
		}
		else
		{
			if (delta)
				hidePos = showPos + hideOrDeltaPos;
			else
				hidePos = hideOrDeltaPos;
			hidePos.z = showPos.z;
			
			if (hideAtAwake)
			{
				show = false;
				trans.position = hidePos;
			}
		}
	}

	void Start ()
	{
		// Disabled so Update does nothing until Show or Hide turns it back on.
		enabled = false;

		// Snaps to the hide position first, so the show animation always starts from hidden.
		if (showAnimAtAwake)
		{
			if (useLocalPos)
			{
				trans.localPosition = hidePos;
			}
			else
			{
				trans.position = hidePos;
			}
			Show ();
		}
		hidePosLocal = hidePos;
	}
	
	/// <summary>
	/// Snaps to the hide position but leaves show and enabled unchanged.
	/// </summary>
	public void HideImmediately()
	{
		if (useLocalPos)
		{
			trans.localPosition = hidePos;
		}
		else
		{
			trans.position = hidePos;
		}
	}

	/// <summary>
	/// Shifts the stored positions and the transform by the same amount; stored positions move only
	/// after Awake has captured them. Translate without a Space argument moves in local space.
	/// </summary>
	public void EditPositions (Vector3 del)
	{
		if (awaked)
		{
			if (useLocalPos)
			{
				showPosLocal += del;
				hidePosLocal += del;
			}
			else
			{
				showPos += del;
				hidePos += del;
			}
		}
		transform.Translate (del);
	}
	
	/// <summary>
	/// Moves the hide target and its setting together, so the hide target stays consistent with
	/// hideOrDeltaPos.
	/// </summary>
	public void EditHideDeltaPosition(Vector3 del)
	{
		hideOrDeltaPos += del;
		if (useLocalPos)
		{
			hidePosLocal += del;
		}
		else
		{
			hidePos += del;
		}
	}

	public void Show ()
	{
		tmpTime = Time.realtimeSinceStartup;
		show = true;
		enabled = true;
	}

	public void ShowWithoutAnim ()
	{
		show = true;
		if (useLocalPos)
		{
			trans.localPosition = showPosLocal;
		}
		else
		{
			trans.position = showPos;
		}
	}

	public void Hide ()
	{
		tmpTime = Time.realtimeSinceStartup;
		show = false;
		enabled = true;
	}

	/// <summary>
	/// The Lerp factor deltaTime*speed grows with the time since Show or Hide, so the motion speeds
	/// up. With speed 0.5, after 1 s each frame covers half of the remaining distance, and at 2 s
	/// the factor reaches 1. Within 0.01 of the target it snaps there and disables itself.
	/// </summary>
	void Update ()
	{
		deltaTime = Time.realtimeSinceStartup - tmpTime;
		if (useLocalPos)
		{
			if (show)
			{
				if (Vector3.Distance (trans.localPosition, showPosLocal) > 0.01f)
				{
					trans.localPosition = Vector3.Lerp (trans.localPosition, showPosLocal, deltaTime * speed);
				}
				else
				{
					trans.localPosition = showPosLocal;
					enabled = false;
				}
			}
			else
			{
				if (Vector3.Distance (trans.localPosition, hidePosLocal) > 0.01f)
				{
					trans.localPosition = Vector3.Lerp (trans.localPosition, hidePosLocal, deltaTime * speed);
				}
				else
				{
					trans.localPosition = hidePosLocal;
					enabled = false;
				}
			}
		}
		else
		{
			if (show)
			{
				if (Vector3.Distance (trans.position, showPos) > 0.01f)
				{
					trans.position = Vector3.Lerp (trans.position, showPos, deltaTime * speed);
				}
				else
				{
					trans.position = showPos;
					enabled = false;
				}
			}
			else
			{
				if (Vector3.Distance (trans.position, hidePos) > 0.01f)
				{
					trans.position = Vector3.Lerp (trans.position, hidePos, deltaTime * speed);
				}
				else
				{
					trans.position = hidePos;
					enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Snaps to the show position and stops any running animation without changing the show flag.
	/// </summary>
	public void FixShowPos()
	{
		if (useLocalPos)
		{
			trans.localPosition = showPosLocal;
		}
		else
		{
			trans.position = showPos;
		}
		
		enabled = false;
	}
}
