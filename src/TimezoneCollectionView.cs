using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class TimezoneCollectionView : ResultView
	{
		// Constructors
		public TimezoneCollectionView() {}

		// Public Property Declarations
		public IList<TimezoneView> Timezones { get; set; }
	}
	#endregion
}
