// Functions of the plugin manager that the remote config switches on and off (PlatformPluginManager's
// functionalityMatrix); Initialize switches the eighth, index 7, on by its number.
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
