// Callback of a plugin manager event that carries three strings.
public delegate void AdActionTripleString(string a, string b, string c);
