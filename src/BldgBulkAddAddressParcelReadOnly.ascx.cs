namespace Welririx.CDR.Building
{
	/// <summary>
	///		The primary site of the source of a group add, which each new application gets.
	/// </summary>
	public class BldgBulkAddAddressParcelReadOnly : BldgBulkAddAddressParcel
	{
	}
}
