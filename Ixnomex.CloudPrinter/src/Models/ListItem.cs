namespace Ixnomex.CloudPrinter.Models
{
	/// <summary>
	/// A list entry whose Key is saved and whose Text is shown.
	/// </summary>
	public class ListItem
	{
		public string Key { get; set; }
		public string Text { get; set; }
	}
}
