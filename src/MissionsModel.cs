/*
 * The kinds of missions a set is drawn from: the counter a mission watches, whether it must be met
 * on one level or on any, and the value the counter must reach.
 */
public static class MissionsModel
{
	public enum MissionScope
	{
		level,
		anyLevel
	}

	public struct MissionKind
	{
		public MissionsManager.CounterType type;
		public MissionScope scope;
		public int target;

		public MissionKind(MissionsManager.CounterType type, MissionScope scope, int target)
		{
			this.type = type;
			this.scope = scope;
			this.target = target;
		}
	}

	public static readonly MissionKind[] kinds =
	{
		new MissionKind(MissionsManager.CounterType.finishPercent, MissionScope.level, 50),
		new MissionKind(MissionsManager.CounterType.finishPercent, MissionScope.level, 100),
		new MissionKind(MissionsManager.CounterType.finishPercent, MissionScope.anyLevel, 75),
		new MissionKind(MissionsManager.CounterType.crowns, MissionScope.level, 1),
		new MissionKind(MissionsManager.CounterType.crowns, MissionScope.level, 3),
		new MissionKind(MissionsManager.CounterType.crowns, MissionScope.anyLevel, 2),
		new MissionKind(MissionsManager.CounterType.winWithoutMusic, MissionScope.level, 1),
		new MissionKind(MissionsManager.CounterType.winWithoutMusic, MissionScope.anyLevel, 1),
	};
}
