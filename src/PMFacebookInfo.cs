// Facebook user info handed on when a Facebook login completes.
public class PMFacebookInfo
{
}
