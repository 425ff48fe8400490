// Stand-in for the GameAnalytics SDK's enums, global as the game uses them.
public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }
public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }
