using System.Collections.Generic;
using ClientServer;
using Integrator;
using Xunit;

namespace Tests.Integrator
{
    public class MultiFormFactoryTests
    {
        // Форма провайдера сервера: маска 1 - текст, 2 - число, 3 - список; другая маска и пустой
        // список в форму не попадают; значения проверяются по полю формы.
        [Fact]
        public void CustomProviderFormChecksFieldsByTheirMasks()
        {
            var fields = new List<CustomProviderMFField>
            {
                new CustomProviderMFField("ФИО", "fio", 1, null, true, null),
                new CustomProviderMFField("Лицевой счет", "account", 2, null, true, null),
                new CustomProviderMFField("Тариф", "tariff", 3, "Базовый;Плюс", false, "Базовый"),
                new CustomProviderMFField("Пустой список", "empty", 3, "", false, null),
                new CustomProviderMFField("Неизвестная маска", "other", 9, null, false, null),
            };
            MultiFormFactory.AddCustomProviderMF(new CustomProviderMF2("Вода", null, "700", 1, 9700, "", fields));

            Assert.True(MultiFormFactory.IsMultiform(9700));
            var model = MultiFormFactory.GetModel(9700);
            Assert.Equal(new[] { "fio", "account", "tariff" }, model.Fields.ConvertAll(f => f.Name));
            Assert.Equal("tariff=Базовый;", model.AccountNumber);

            Assert.True(MultiFormFactory.IsValid(model, "account", "0012345"));
            Assert.False(MultiFormFactory.IsValid(model, "account", "12a45"));
            Assert.False(MultiFormFactory.IsValid(model, "fio", ""));
            Assert.True(MultiFormFactory.IsValid(model, "tariff", "Плюс"));
            Assert.False(MultiFormFactory.IsValid(model, "tariff", "Базовый;Плюс"));
            Assert.True(MultiFormFactory.IsValid(model, "tariff", null));
            Assert.Null(MultiFormFactory.GetModel(9701));
        }
    }
}
