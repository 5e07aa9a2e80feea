using System.Linq;
using pelranix;
using WinClient.Helpers;
using Xunit;

namespace Tests.WinClient
{
    [Collection("WorkDir")]
    public class CatalogueTests
    {
        [Fact]
        public void CatalogueComesFromTheProfile()
        {
            WinClientDir.Enter();
            IUIDataLayerManager catalogue = UIDataLayerManagerFactory.GetInstance();
            Assert.Same(catalogue, UIDataLayerManagerFactory.GetInstance());

            Assert.Equal(new[] { "Мобильная связь", "Банки" }, catalogue.GetRoot(Theme.Classic).Select(x => x.Label));
            MenuItem banks = catalogue.GetItemById(2);
            Assert.True(catalogue.HasChild(banks));
            MenuItem transfers = catalogue.GetSubTree(banks, PaymentClientType.AUTO).Single();
            Assert.Equal("Переводы", transfers.Label);
            Assert.Equal("Перевод по реквизитам", catalogue.GetSubTree(transfers, PaymentClientType.AUTO).Single().Label);

            Assert.Equal(new[] { "Билайн" }, catalogue.GetProvidersByFilter("илай").Select(x => x.Label));
            ProviderItem mts = catalogue.GetProviderByServiceId("100");
            Assert.Equal(new object[] { "МТС", 1001L, KeyBoardType.Mobile }, new object[] { mts.Label, mts.VisualizationID, mts.Keyboard });
            Assert.Null(catalogue.GetProviderByServiceId("999"));
        }
    }
}
