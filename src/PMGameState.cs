// State of the game the plugin manager times its ads by.
public enum PMGameState
{
	main_menu,
	gameplay
}
