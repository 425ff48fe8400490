// Temporary shells (issue 7): replaced by the real classes, one file each; delete this file when done.
using UnityEngine;
public class MissionsManager : MonoBehaviour { public class ActiveMission {} } public class Shop : MonoBehaviour {}
