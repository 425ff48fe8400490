// Temporary shells (issue 5): replaced by the real classes, one file each; delete this file when done.
using UnityEngine;
public class GuiRectAnim : MonoBehaviour {} public class MissionFrame : MonoBehaviour {} public class MenuLevelObject : MonoBehaviour {} public class GuiImageAnim : MonoBehaviour {}
public class ScaleAnim : MonoBehaviour {} public class PauseBoardController : MonoBehaviour {} public class LevelScrollRect : MonoBehaviour {} public class HandAnim : MonoBehaviour {}
public class EnergyTutorialController : MonoBehaviour {} public class PlayerPreviewObject : MonoBehaviour {}
