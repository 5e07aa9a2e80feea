/*
 * Mutable pair of strings, a name and a value, both filled by the constructor.
 */
namespace WinClient.Helpers
{
    public class OneSetting
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public OneSetting(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
    }
}
