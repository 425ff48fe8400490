// Repeat interval of the daily bonus notification.
public enum PMCalendarUnit
{
	Second,
	Minute,
	Hour,
	Day,
	Week,
	Month,
	Year
}
