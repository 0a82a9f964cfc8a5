/*
 * Pairs an int key with display text. ToString returns Value, so list controls that show items
 * through ToString display the text while the key stays available.
 */
namespace Ixnomex.CloudPrinter.Shared.Models.UI
{
    public class ComboItem
    {

        public int Key { get; set; }
        public string Value { get; set; }

        public ComboItem(int key, string value)
        {
            Key = key;
            Value = value;
        }
        public override string ToString()
        {
            return Value;
        }

    }
}
