namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedView
	{
		// Constructors
		public FeedView() {}
	}
	#endregion
}
