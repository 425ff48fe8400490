// Callback of a plugin manager event that carries one int.
public delegate void AdActionInt(int i);
