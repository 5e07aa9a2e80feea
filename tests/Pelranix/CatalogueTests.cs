using System;
using System.IO;
using System.Linq;
using ClientServer;
using pelranix;
using Xunit;

namespace Tests.Pelranix
{
    [Collection("WorkDir")]
    public class CatalogueTests
    {
        const string Profile = @"<Profile>
  <IntGroup GroupID='2' Parent='0' Priority='2'><Visual ID='2' Label='Коммунальные' Theme1='home.png'/></IntGroup>
  <IntGroup GroupID='1' Parent='0' Priority='1' Notes='Mobile'><Visual ID='1' Label='Мобильная связь'/></IntGroup>
  <IntGroup GroupID='3' Parent='2' Priority='1'><Visual ID='3' Label='Электричество'/></IntGroup>
  <IntProvider ServiceID='100' Group='1' Priority='1' Keyboard='1' OnLineCheckNumber='2' PrefixNumber='nnnnnn'>
    <Visual ID='1001' Label='МТС' Theme1='mts.png'/>
    <ProfilesProvider MinPaymentSumm='10' MaxPaymentSumm='15000' MinNumberLength='10' MaxNumberLength='10' NoComission='true'/>
  </IntProvider>
  <IntProvider ServiceID='101' Group='1' Priority='2' Keyboard='1' ProviderType='OnlyWinClient'><Visual ID='1002' Label='Билайн'/></IntProvider>
  <IntProvider ServiceID='300' Group='3' Priority='1' Keyboard='4' IsBlocked='true' NeedPaymentSplit='true'><Visual ID='3001' Label='Мосэнергосбыт'/></IntProvider>
</Profile>";

        static IUIDataLayerManager Build(string profile)
        {
            string dir = WorkDir.Fresh();
            File.WriteAllText(Path.Combine(dir, "config", "MyProfile.xml"), profile);
            // кастомные провайдеры от сервера сохраняются и читаются при запуске, как у киоска
            CustomProviderClientManager.SaveCustomProviders(new[] { new CustomProviderMF2("Газ", new byte[] { 1 }, "400", 2, 4001, "",
                new[] { new CustomProviderMFField("Счет", "account", 0, "", true, ""), new CustomProviderMFField() }) });
            return new UIDataLayerManagerBuilder("MyProfile", Theme.Orange).Get_UIDataLayerManager(CustomProviderClientManager.LoadCustomProviders(), Country.RU, false);
        }

        [Fact]
        public void ProfileGivesTheProviderTree()
        {
            IUIDataLayerManager m = Build(Profile);
            Assert.Equal(new[] { "Мобильная связь", "Коммунальные" }, m.GetRoot(Theme.Orange).Select(x => x.Label));
            Assert.All(m.GetRoot(Theme.Orange), x => Assert.IsType<RootGroupItem>(x));
            Assert.EndsWith("home.png", m.GetItemById(2).Image);

            MenuItem mobile = m.GetMobile();
            Assert.Equal(new[] { "МТС" }, m.GetSubTree(mobile, PaymentClientType.Kiosk).Select(x => x.Label));
            Assert.Equal(new[] { "МТС", "Билайн" }, m.GetSubTree(mobile, PaymentClientType.AUTO).Select(x => x.Label));
            Assert.Equal("Электричество", m.GetSubTree(m.GetItemById(2), PaymentClientType.Kiosk).OfType<SubGroupItem>().Single().Label);

            ProviderItem mts = (ProviderItem)m.GetItemById(1001);
            Assert.Same(mts, m.GetProviderByServiceId("100"));
            Assert.Equal(new object[] { KeyBoardType.Mobile, "", 10m, 15000m, 10, true, Theme.Orange },
                new object[] { mts.Keyboard, mts.PrefixNumber, mts.MinPaymentSumm, mts.MaxPaymentSumm, mts.MaxLength, mts.NeedAuthorization, mts.CurrentTheme });
            Assert.True(m.IsMobile(mts) && OnlineCheckListRU.IsStrongCheck("100"));
            Assert.Equal(new[] { "100" }, NoCommissionKZProvider.GetProviders());

            Assert.Equal(new[] { mts }, m.GetProvidersByFilter("мтс"));
            ProviderItem power = m.GetProviderByServiceId("300");
            Assert.Equal(3, m.GetItemGroupId(power));
            Assert.Equal(new[] { "300", "400" }, m.GetAllProviders(2, PaymentClientType.AUTO).Select(p => p.Service_Id).OrderBy(s => s));
            Assert.Equal(KeyBoardType.Multiform, m.GetProviderByServiceId("400").Keyboard);
            Assert.Equal(new[] { "МТС", "Мосэнергосбыт" }, m.GetTemplate(new[] { "100", "999", "300" }).Select(x => x.Label));
        }

        [Fact]
        public void ServerBansCloseProvidersButNotOpenProfileBlocks()
        {
            IUIDataLayerManager m = Build(Profile);
            ProviderItem mts = m.GetProviderByServiceId("100"), power = m.GetProviderByServiceId("300");
            Assert.True(power.IsBlocked && !mts.IsBlocked);
            m.UpdateDisableProviderList(new[] { "100" });
            Assert.True(mts.IsBlocked);
            m.UpdateDisableProviderList(new string[0]);
            Assert.False(mts.IsBlocked);
            Assert.True(power.IsBlocked);

            m.SetOnlineCheckMode(new[] { new OnlineCheckItem { ID = 1001, Value = false } }.ToList());
            Assert.False(mts.NeedAuthorization);
            m.SetOnlineCheckMode(m.GetDefaultOnlineCheck());
            Assert.True(mts.NeedAuthorization);
        }

        [Fact]
        public void ProviderOfAnUnknownGroupIsRefused()
        {
            Assert.Throws<FormatException>(() => Build(Profile.Replace("Group='3'", "Group='9'")));
        }
    }
}
