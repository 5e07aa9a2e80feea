/*
 * Decides whether a service id belongs to a fixed set of change providers by looking it up as an
 * exact string in static arrays.
 */
namespace ClientServer
{
    using System;

    public static class Change
    {
        private static readonly string[] RuChangeProviders = new string[0];
        /// <summary>
        /// The ids are kept as strings because some carry letter suffixes, so a lookup has to match
        /// the exact text, not a number.
        /// </summary>
        private static readonly string[] KzChangeProviders = new string[] { 
            "1368", "1369", "1377", "1378", "1379", "1448", "1460", "1461", "1462", "1463", "1464", "1465", "1466", "1471", "1472", "1473", 
            "1474", "1475", "1476", "1477", "1478", "1479", "1480", "1481", "1482", "1487", "1129", "1247", "1488", "1499", "1505", "1509", 
            "1510", "1511", "1512", "1522", "418b", "417b", "520", "401", "407", "400", "909", "914", "1530", "1403", "1410", "1490", 
            "1001", "1076", "1169", "1172", "1176", "1183", "1197", "1199", "1200", "1204", "1211", "1221", "1224", "1372", "1388", "1390", 
            "1391", "1394", "1400", "408", "983", "985", "1483", "1429"
        };

        public static bool IsChangeProvider(string serviceId)
        {
            // Array.IndexOf compares with string equality, so the match is case-sensitive. A null
            // id matches no element and gives false.
            if (Array.IndexOf(RuChangeProviders, serviceId) > -1)
            {
                return true;
            }
            return false;
        }
    }
}
