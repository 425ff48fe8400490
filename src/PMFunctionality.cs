// Functions of the plugin manager that the remote config switches on and off (PlatformPluginManager's
// functionalityMatrix).
public enum PMFunctionality
{
	banner,
	interestitials,
	videos,
	more_games,
	cross_promotion,
	offer_wall,
	game_center,
	other
}
