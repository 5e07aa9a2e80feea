using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace pelranix
{
    /// <summary>
    /// Платная информационная услуга BestTariff: при оплате связи клиенту предлагают узнать лучший
    /// тариф его оператора в его регионе. Тарифы и цена услуги - config\besttariff.xml:
    /// &lt;besttariff fee="10" minSumm="100"&gt;&lt;tariff serviceId="100" region="23" text="..."/&gt;&lt;/besttariff&gt;.
    /// Услугу предлагают, если для оператора и региона есть тариф, а сумма платежа не меньше minSumm.
    /// </summary>
    public static class BestTariffFacade
    {
        const string FileName = "config\\besttariff.xml";

        static XmlElement Root()
        {
            string path = XmlFile.PathOf(FileName);
            if (!File.Exists(path)) return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc.DocumentElement;
        }

        static int Attr(XmlElement e, string name)
        {
            return e.HasAttribute(name) ? int.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture) : 0;
        }

        public static bool IsAction(string serviceId, long region, int summ)
        {
            XmlElement root = Root();
            return root != null && summ >= Attr(root, "minSumm") && summ > Attr(root, "fee") && GetTextTariff(serviceId, region) != null;
        }

        /// <summary>Цена услуги, удерживаемая из суммы платежа (0, если сумма её не покрывает)</summary>
        public static int GetSumm(int summ)
        {
            XmlElement root = Root();
            int fee = root == null ? 0 : Attr(root, "fee");
            return summ > fee ? fee : 0;
        }

        public static string GetTextTariff(string serviceId, long region)
        {
            XmlElement root = Root();
            if (root == null) return null;
            foreach (XmlElement t in root.SelectNodes("tariff"))
                if (t.GetAttribute("serviceId") == serviceId && t.GetAttribute("region") == region.ToString(CultureInfo.InvariantCulture))
                    return t.GetAttribute("text");
            return null;
        }
    }
}
