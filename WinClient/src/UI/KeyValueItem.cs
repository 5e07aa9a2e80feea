/*
 * Pairs an integer key with a string value, both exposed as plain read-write properties.
 */
namespace WinClient.UI
{
    class KeyValueItem
    {
        private int key;
        public int Key
        {
            get { return key; }
            set { key = value; }
        }
        private string value;
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
