// Temporary shells (issue 4): replaced by the real classes, one file each; delete this file when done.
using UnityEngine;
public class SafeAreaController : MonoBehaviour {} public class ExponeaManager : MonoBehaviour { public enum CauseOfResourcesSpend {} } public class BELNERENInfocCalls {}
