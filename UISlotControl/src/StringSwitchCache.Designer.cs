using System.Collections.Generic;

internal class StringSwitchCache {
    internal static Dictionary<string, int> Values;
}
