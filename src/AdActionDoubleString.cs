// Callback of a plugin manager event that carries two strings.
public delegate void AdActionDoubleString(string a, string b);
