// A local notification the game scheduled, fired by the platform when the app goes to the background.
using System;
using System.Collections;

public class PMGameNotif
{
	public string message;
	public DateTime fireDate;
	public IDictionary parameters;

	public PMGameNotif(string message, DateTime fireDate, IDictionary parameters)
	{
		this.message = message;
		this.fireDate = fireDate;
		this.parameters = parameters;
	}
}
