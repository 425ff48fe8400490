// The ball: it rolls from brick to brick on GameTimer's steps (over a brick's centre in the middle of
// its step), firing each brick's OnBall. On a step that needs input the player's tap keeps it on the
// path (the autoplayer taps for the player while it is on); a missed step or a tap where none is due
// makes it fall (the game-over stand, camera and effect take the ball) and ends the game, and reaching
// the last brick wins the level.
using UnityEngine;

public class PlayerMovingTowards : MonoBehaviour
{
	private static PlayerMovingTowards instance = null;
	public static PlayerMovingTowards Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(PlayerMovingTowards)) as PlayerMovingTowards;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}

	const float heightOverBrick = 1f;

	[System.NonSerialized]
	public Brick currentPlayerBrick;

	Transform trans;
	Transform startParent;
	Vector3 startPosition;
	bool[] tapped;

	void Awake()
	{
		trans = transform;
		startParent = trans.parent;
		startPosition = trans.position;
	}

	void Start()
	{
		GameManager.Instance.OnGameStart += HandleOnGameStart;
	}

	void HandleOnGameStart()
	{
		tapped = new bool[GameTimer.Instance.currentInputTab.Length];
		MoveOnBrick(GameTimer.Instance.startStep);
		trans.position = PathPosition(GameTimer.Instance.startStep);
	}

	public void ResetTrans()
	{
		currentPlayerBrick = null;
		trans.SetParent(startParent);
		trans.position = startPosition;
		GameOverCameraAnim.Instance.enabled = false;
		CameraMove.Instance.enabled = true;
	}

	void Update()
	{
		if (!GameManager.Instance.IsPlaying || currentPlayerBrick == null)
		{
			return;
		}

		GameTimer timer = GameTimer.Instance;
		float steps = timer.GameTime / timer.currentStepInterval;
		int lastStep = timer.currentInputTab.Length - 1;

		while (currentPlayerBrick.arrayDepth < Mathf.FloorToInt(steps))
		{
			if (timer.currentInputTab[currentPlayerBrick.arrayDepth] && !tapped[currentPlayerBrick.arrayDepth])
			{
				Fall(GameManager.GameOverType.defaultFalling);
				return;
			}
			MoveOnBrick(currentPlayerBrick.arrayDepth + 1);
			if (currentPlayerBrick.arrayDepth == lastStep)
			{
				trans.position = PathPosition(lastStep + 0.5f);
				GameManager.Instance.GameLevelWin();
				return;
			}
		}

		int step = currentPlayerBrick.arrayDepth;
		bool needsTap = timer.currentInputTab[step] && !tapped[step];
		bool tap = Settings.Instance.autoplayerObject.activeSelf ? needsTap && steps - step >= 0.5f : Input.GetMouseButtonDown(0);
		if (tap)
		{
			if (!needsTap)
			{
				Fall(GameManager.GameOverType.missclickFalling);
				return;
			}
			tapped[step] = true;
			PerfectTimeManager.Instance.RegisterTap(Mathf.Abs(steps - step - 0.5f));
		}

		trans.position = PathPosition(steps);
	}

	void MoveOnBrick(int depth)
	{
		currentPlayerBrick = SceneLookManager.Instance.GetBrickWithDepth(depth);
		currentPlayerBrick.OnBall.Invoke();
	}

	/// <summary>
	/// The ball's place at a music time given in steps: over brick k's centre at k + 0.5, and on the
	/// straight line between two centres in between.
	/// </summary>
	Vector3 PathPosition(float steps)
	{
		int k = Mathf.FloorToInt(steps - 0.5f);
		return Vector3.Lerp(BallOver(k), BallOver(k + 1), steps - 0.5f - k);
	}

	Vector3 BallOver(int depth)
	{
		int lastDepth = GameTimer.Instance.currentInputTab.Length - 1;
		return SceneLookManager.Instance.GetBrickWithDepth(Mathf.Clamp(depth, 0, lastDepth)).posCenter + Vector3.up * heightOverBrick;
	}

	/// <summary>
	/// The ball leaves the path the way it was rolling: the game-over stand takes it there and plays
	/// the fall, the camera comes on to that place at the ball's speed, the effect flashes, and the
	/// game is over.
	/// </summary>
	void Fall(GameManager.GameOverType type)
	{
		int depth = currentPlayerBrick.arrayDepth;
		Vector3 velocity = (BallOver(depth + 1) - BallOver(depth)) / GameTimer.Instance.currentStepInterval;
		GameOverBallAnim.Instance.transform.position = trans.position;
		GameOverBallAnim.Instance.transform.forward = velocity;
		GameOverBallAnim.Instance.StartAnim(trans);
		GameOverCameraAnim cameraAnim = GameOverCameraAnim.Instance;
		cameraAnim.targetPosition = trans.position;
		cameraAnim.targetCameraDistance = CameraMove.Instance.GetCameraDistance();
		cameraAnim.moveForwardSpeed = cameraAnim.moveForwardAcceleration = velocity.magnitude;
		cameraAnim.StartAnim();
		GameOverFx.Instance.Show(GameOverBallAnim.Instance.ballParent);
		GameManager.Instance.GameOver(type);
	}
}
