namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserProfileRequestView : RequestView
	{
		// Constructors
		public UserProfileRequestView() {}
	}
	#endregion
}
