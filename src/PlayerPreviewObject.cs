// The ball on the level preview; its play sign shows on unlocked levels (LevelSelectBoardController).
using UnityEngine;

public class PlayerPreviewObject : MonoBehaviour
{
	public SpriteRenderer PlaySprite;
}
