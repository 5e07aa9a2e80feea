/*
 * Builds receipt text for providers whose service id starts with "c". GetCustomProviderFields
 * looks up the form model for the provider's visualization id in MultiFormFactory. It parses the
 * account string with StringParser and turns each supported field into a header/value pair.
 * GetCustomProviderTextCheck joins those pairs as "Name: Value" lines. For any other provider both
 * methods return empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pelranix;
using WinClient.UI.PaymentWindows.MultiForm;
using ClientServer;

namespace WinClient.Helpers
{
    public class ProviderField
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class CustomProviderHelper
    {
        public static string GetCustomProviderTextCheck(ProviderItem providerItem, string accountNumber)
        {
            if (IsCustomProvider(providerItem.Service_Id))
            {
                var list = GetCustomProviderFields(providerItem, accountNumber);
                // The list is empty only when a model exists but none of its fields produced an
                // entry; in that case the raw account string is printed instead.
                if (list.Count == 0)
                {
                    return "Номер телефона/счета: " + accountNumber+Environment.NewLine;
                }
                else
                {
                    string str = String.Empty;
                    foreach (ProviderField pf in list)
                    {
                        str += pf.Name + ": " + pf.Value + Environment.NewLine;
                    }
                    return str;
                }
            }
            else return String.Empty;
        }

        public static List<ProviderField> GetCustomProviderFields(ProviderItem providerItem, string accountNumber)
        {
            var list = new List<ProviderField>();

            if (IsCustomProvider(providerItem.Service_Id))
            {
                var model = MultiFormFactory.GetModel(providerItem.VisualizationID);
                if (model != null)
                {
                    var parser = new StringParser(accountNumber);
                    foreach (IField field in model.Fields)
                    {
                        string fieldValue = parser.GetParamValue(field.Name);
                        if (field is EnumField)
                        {
                            var enumField = ((field as EnumField));
                            // Enum fields store the key whose value equals the parsed parameter;
                            // when no entry matches, the key is empty or null and the field is
                            // left out.
                            var key = enumField.Values.FirstOrDefault(x => x.Value == fieldValue).Key;
                            if (!String.IsNullOrEmpty(key))
                                list.Add(new ProviderField() { Name = field.Header, Value = key });
                        }
                        else if (field is TextField || field is NumberField || field is ExtValidatedNumberField ||
                                 field is DateField)
                        {
                            list.Add(new ProviderField() { Name = field.Header, Value = fieldValue });
                        }
                    }
                }
                else
                {
                    // Without a registered model, the whole account string is shown as one field.
                    list.Add(new ProviderField() { Name = "Номер телефона/счета", Value = accountNumber });
                }
            }
            return list;
        }

        public static bool IsCustomProvider(string serviceID)
        {
            // Only a lowercase "c" prefix counts; a null serviceID throws here.
            if (serviceID.StartsWith("c")) return true;
            else return false;
        }
    }
}
