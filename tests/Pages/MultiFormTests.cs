using System.Collections.Generic;
using MultiForm;
using pelranix.LorraRel;
using Xunit;

namespace Tests.PageHelpers
{
    public class MultiFormTests
    {
        [Fact]
        public void WalletFormCarriesTheWalletPhoneAndEndsWithTheSum()
        {
            var provider = new Provider
            {
                ProviderName = "Интернет",
                Fields = new List<ProviderField>
                {
                    new ProviderField { Name = "account", Title = "Лицевой счет" },
                    new ProviderField { Name = "phone", Title = "Телефон" }
                }
            };

            var form = MultiFormConverter.ConvertFromLorraRelProvider(provider, "9161234567");
            form.Fields[0].Value = "12345";
            form.Fields[2].Value = "150";

            Assert.Equal("sum", form.Fields[2].Name);
            Assert.Equal("account=12345;phone=9161234567;sum=150;", form.AccountNumber);
        }
    }
}
