// Temporary shells (issue 4, analytics): replaced by the real classes, one file each; delete this file when done.
using UnityEngine;
public class ExponeaManager : MonoBehaviour { public enum CauseOfResourcesSpend {} } public class BELNERENInfocCalls {}
