/*
 * Account deletion request: the inherited Token plus the password and a free-text reason.
 */
namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class DeleteAccountRequestView : RequestView
	{
		// Constructors
		public DeleteAccountRequestView() {}

		// Public Property Declarations
		public string Password { get; set; }
		/// <summary>
		/// Free text; no length or content rule is applied here.
		/// </summary>
		public string Reason { get; set; }
	}
	#endregion
}
