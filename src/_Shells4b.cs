// Temporary shells (issue 4, services): replaced by the real classes, one file each; delete this file when done.
using UnityEngine;
public class SafeAreaController : MonoBehaviour {}
