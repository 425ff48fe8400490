// Facebook pages the plugin manager can open for a like.
public enum PMFBSite
{
}
