/*
 * A receipt with a title and its text, for display in the UI.
 */
namespace Ixnomex.CloudPrinter.Shared.Models.UI
{
    public class ReceiptItem
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
