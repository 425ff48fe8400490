// Callback of a plugin manager event that carries a list of strings.
public delegate void AdActionStrings(string[] s);
