// Answer of an Android alert dialog: YES for its button, NO for cancel.
public enum AndroidDialogResult
{
	YES,
	NO
}
