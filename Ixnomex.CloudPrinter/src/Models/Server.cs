/*
 * Lists the two server choices, Danbase and DanBooking, with the values 0 and 1.
 */
namespace Ixnomex.CloudPrinter.Models
{
	public enum Server
	{
		Danbase,
		DanBooking
	}
}
