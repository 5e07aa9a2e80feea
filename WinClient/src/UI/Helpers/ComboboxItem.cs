/*
 * Pairs a numeric ID with display text for a combo box entry.
 */
namespace WinClient.UI.Helpers
{
    class ComboboxItem
    {
        public long ID { get; set; }
        public string Value { get; set; }
    }
}
