// HTTP method of a Facebook graph request.
public enum HTTPMethod
{
}
