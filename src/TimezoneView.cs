/*
 * A key and value string pair for one time zone entry, listed by TimezoneCollectionView.
 */
namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class TimezoneView
	{
		// Constructors
		public TimezoneView() {}

		// Public Property Declarations
		public string Key { get; set; }
		public string Value { get; set; }
	}
	#endregion
}
