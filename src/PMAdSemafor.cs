// Lock of one kind of fullscreen ad (its name and how many may be shown in a row).
public class PMAdSemafor
{
	readonly string name;
	readonly int limit;

	public PMAdSemafor(string name, int limit)
	{
		this.name = name;
		this.limit = limit;
	}
}
