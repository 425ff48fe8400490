// A brick of the level's path, one per step of the music (arrayDepth is its step). The ball fires
// OnBall when it rolls onto it; a turn brick needs the player's tap. A brick with a show animation
// rises into place as the ball comes near, then raises OnShowBrickAnimCompleted.
using System;
using UnityEngine;
using UnityEngine.Events;

public class Brick : SceneElementBase
{
	public enum BlockBehaviour
	{
		walkOnPass,
		turn
	}

	public enum BrickAnimType
	{
		nothing,
		rise
	}

	const int showStepsAhead = 6;
	const float riseHeight = 4f;
	const float riseSpeed = 8f;

	public UnityEvent OnBall;
	public int arrayDepth;
	public BlockBehaviour myBehaviourType;
	public BrickAnimType animShowType;

	public Action OnShowBrickAnimCompleted;

	[NonSerialized]
	public Transform trans;
	[NonSerialized]
	public Vector3 posCenter;

	void Awake()
	{
		trans = transform;
		posCenter = trans.position;
		// The ball's passage dims the brick.
		OnBall.AddListener(HandleOnBall);

		if (animShowType == BrickAnimType.nothing)
		{
			enabled = false;
		}
		else
		{
			trans.position = posCenter - Vector3.up * riseHeight;
		}
	}

	public Brick GetTargetNextBrick()
	{
		return SceneLookManager.Instance.GetBrickWithDepth(arrayDepth + 1);
	}

	void HandleOnBall()
	{
		GetComponent<Renderer>().sharedMaterial = SceneLookManager.Instance.disabledBrickMaterialInstance;
	}

	void Update()
	{
		Brick ballBrick = PlayerMovingTowards.Instance.currentPlayerBrick;
		if (ballBrick == null || ballBrick.arrayDepth < arrayDepth - showStepsAhead)
		{
			return;
		}

		trans.position = Vector3.MoveTowards(trans.position, posCenter, riseSpeed * Time.deltaTime);
		if (trans.position == posCenter)
		{
			enabled = false;
			if (OnShowBrickAnimCompleted != null)
			{
				OnShowBrickAnimCompleted();
			}
		}
	}
}
