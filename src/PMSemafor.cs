// Lock that is on while an ad is shown, so no other ad starts.
public class PMSemafor
{
	bool blocked;

	public bool IsBlocked
	{
		get { return blocked; }
	}

	public void Unblock()
	{
		blocked = false;
	}
}
