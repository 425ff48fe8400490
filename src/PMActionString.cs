// Callback of the plugin manager's ad request/availability events (the ad network's name).
public delegate void PMActionString(string s);
