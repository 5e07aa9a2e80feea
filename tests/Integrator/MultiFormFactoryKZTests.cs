using System.Linq;
using Integrator;
using Xunit;

namespace Tests.Integrator
{
    public class MultiFormFactoryKZTests
    {
        [Fact]
        public void KnownKazakhProviderIsMultiformWithItsFieldsAndUnknownIsNot()
        {
            Assert.True(MultiFormFactoryKZ.IsMultiform(8090));
            var form = MultiFormFactoryKZ.GetModel(8090);
            Assert.Equal(new[] { "iin", "periodyear", "periodmonth", "paytype" }, form.Fields.Select(f => f.Name));
            Assert.Matches(form.Fields[2].Regex, "07");
            Assert.DoesNotMatch(form.Fields[2].Regex, "13");

            // Скрытая сумма идет в номер платежа без ввода
            var card = MultiFormFactoryKZ.GetModel(4201);
            card.Fields[0].Value = "7011234567";
            card.Fields[1].Value = "1234567890";
            Assert.Equal("phonenumber=7011234567;account=1234567890;sum=7500;", card.AccountNumber);

            Assert.False(MultiFormFactoryKZ.IsMultiform(1));
            Assert.Null(MultiFormFactoryKZ.GetModel(1));
        }
    }
}
