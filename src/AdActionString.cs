// Callback of a plugin manager event that carries one string.
public delegate void AdActionString(string s);
