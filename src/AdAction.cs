// Callbacks of the plugin manager's events (no argument, one or two arguments).
public delegate void AdAction();
public delegate void AdAction<T>(T a);
public delegate void AdAction<T1, T2>(T1 a, T2 b);
