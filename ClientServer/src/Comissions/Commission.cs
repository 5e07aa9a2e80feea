using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Comissions
{
    /// <summary>
    /// Комиссии терминала из xml сервера (config\commission.xml):
    /// &lt;commissions defaultProfile="1"&gt;
    ///   &lt;profile id="1" name="Общий" coinCommissionPercent="1"&gt;
    ///     &lt;subprofile order="1" fromHour="0" fromMinutes="0" toHour="23" toMinutes="59" fromAmount="1"
    ///       toAmount="15000" percentCommission="2" fixedCommission="0" minCommission="10" maxCommission="100"/&gt;
    ///   &lt;/profile&gt;
    ///   &lt;provider serviceId="100" profile="2"/&gt;         профиль провайдера (LimitedProvider)
    ///   &lt;provider serviceId="200" noCommission="true"/&gt; без комиссии
    /// &lt;/commissions&gt;
    /// Провайдер без своего профиля платит по профилю defaultProfile; если строки на сумму и время
    /// нет, комиссия не берётся.
    /// </summary>
    public class Commission
    {
        readonly Dictionary<long, ProfileItem> profiles = new Dictionary<long, ProfileItem>();
        readonly Dictionary<string, LimitedProvider> limited = new Dictionary<string, LimitedProvider>();
        readonly Dictionary<string, Provider> noCommission = new Dictionary<string, Provider>();
        readonly SpecialCommissionCorecter corecter = new SpecialCommissionCorecter();
        ProfileItem defaultProfile;

        /// <summary>Без правил: платежи без комиссии</summary>
        public Commission()
        {
        }

        public Commission(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlElement p in doc.DocumentElement.SelectNodes("profile"))
            {
                ProfileItem profile = new ProfileItem(Long(p, "id")) { Name = p.GetAttribute("name"), CoinCommissionPercent = Dec(p, "coinCommissionPercent") };
                foreach (XmlElement s in p.SelectNodes("subprofile"))
                    profile.AddSubprofile(new SubProfileItem((int)Long(s, "order"), (int)Long(s, "fromHour"), (int)Long(s, "fromMinutes"),
                        s.HasAttribute("toHour") ? (int)Long(s, "toHour") : 23, s.HasAttribute("toMinutes") ? (int)Long(s, "toMinutes") : 59,
                        Dec(s, "fromAmount") ?? 0, Dec(s, "toAmount") ?? decimal.MaxValue, Dec(s, "percentCommission") ?? 0,
                        Dec(s, "fixedCommission") ?? 0, Dec(s, "minCommission"), Dec(s, "maxCommission")));
                List<SubProfileItem> ordered = new List<SubProfileItem>(profile.Subprofiles);
                ordered.Sort();
                profile.Subprofiles = ordered;
                profiles[profile.ID] = profile;
            }
            if (doc.DocumentElement.HasAttribute("defaultProfile"))
                defaultProfile = Profile(Long(doc.DocumentElement, "defaultProfile"));
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("provider"))
            {
                string serviceId = e.GetAttribute("serviceId");
                if (e.GetAttribute("noCommission") == "true")
                    noCommission[serviceId] = new Provider { ServiceID = serviceId, NoCommission = true };
                else
                    limited[serviceId] = new LimitedProvider { ServiceID = serviceId, Profile = Profile(Long(e, "profile")) };
            }
        }

        ProfileItem Profile(long id)
        {
            ProfileItem p;
            if (!profiles.TryGetValue(id, out p))
                throw new FormatException("Комиссии: нет профиля " + id);
            return p;
        }

        ProfileItem ProfileOf(string serviceId)
        {
            if (serviceId != null && noCommission.ContainsKey(serviceId)) return null;
            LimitedProvider lp;
            return serviceId != null && limited.TryGetValue(serviceId, out lp) ? lp.Profile : defaultProfile;
        }

        /// <summary>Сумма к оплате клиентом, чтобы на счёт поступило amountTo</summary>
        public decimal Get_Amount_From(decimal amountTo, string serviceId, DateTime at)
        {
            ProfileItem profile = ProfileOf(serviceId);
            if (profile == null || profile.Subprofiles == null) return amountTo;
            foreach (SubProfileItem row in profile.Subprofiles)
            {
                if (!row.IsExecute(at)) continue;
                decimal amountFrom = row.GetAmountFrom(amountTo);
                if (row.IsExecute(amountFrom, at))
                    return amountTo + corecter.GetSumm(amountFrom - amountTo, serviceId);
            }
            return amountTo;
        }

        /// <summary>
        /// Сумма к зачислению из внесённой суммы amountFrom; из неё coinSumm внесено монетами
        /// (за монеты берётся ещё CoinCommissionPercent профиля).
        /// </summary>
        public decimal Get_Amount_To(decimal amountFrom, string serviceId, DateTime at, decimal coinSumm)
        {
            ProfileItem profile = ProfileOf(serviceId);
            if (profile == null) return amountFrom;
            SubProfileItem row = profile.ExecuteSubprofile(amountFrom, at);
            decimal commission = row == null ? 0 : Math.Round(row.GetCommission(amountFrom), 2);
            if (profile.CoinCommissionPercent.HasValue && coinSumm > 0)
                commission += Math.Round(coinSumm / 100 * profile.CoinCommissionPercent.Value, 2);
            commission = corecter.GetSumm(commission, serviceId);
            return Math.Max(amountFrom - commission, 0);
        }

        /// <summary>Строки комиссии провайдера, действующие в момент at (по порядку)</summary>
        public IList<SubProfileItem> GetSubprofiles(string serviceId, DateTime at)
        {
            List<SubProfileItem> rows = new List<SubProfileItem>();
            ProfileItem profile = ProfileOf(serviceId);
            if (profile != null && profile.Subprofiles != null)
                foreach (SubProfileItem row in profile.Subprofiles)
                    if (row.IsExecute(at)) rows.Add(row);
            return rows;
        }

        static long Long(XmlElement e, string name)
        {
            return e.HasAttribute(name) ? long.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture) : 0;
        }

        static decimal? Dec(XmlElement e, string name)
        {
            return e.HasAttribute(name) ? decimal.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture) : (decimal?)null;
        }
    }
}
