// Temporary shells (issue 6): replaced by the real classes, one file each; delete this file when done.
using UnityEngine;
public class LevelInfo {} public class LevelColorInfo {} public class SceneElementBase : MonoBehaviour {} public class LevelInfoData : MonoBehaviour {} public class Brick : MonoBehaviour {}
