// Details of the last Google Play purchase, kept for whoever reports it.
public static class GooglePurchaseDetails
{
	public static string PuchaseId;
	public static string PuchaseToken;
	public static string PuchaseTime;
	public static string PuchaseSignature;
}
