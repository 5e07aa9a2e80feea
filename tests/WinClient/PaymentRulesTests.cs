using WinClient.Helpers;
using WinClient.UI.Helpers;
using Xunit;

namespace Tests.WinClient
{
    public class PaymentRulesTests
    {
        [Fact]
        public void InnChecksItsControlDigits()
        {
            Assert.True(BankPaymentDetailsChecker.CheckInn("7707083893"));
            Assert.False(BankPaymentDetailsChecker.CheckInn("7707083894"));
            Assert.True(BankPaymentDetailsChecker.CheckInn("500100732259"));
            Assert.False(BankPaymentDetailsChecker.CheckInn("500100732250"));
            Assert.False(BankPaymentDetailsChecker.CheckInn("77070838"));
        }

        [Fact]
        public void KppIsFourDigitsReasonAndThreeDigits()
        {
            Assert.True(BankPaymentDetailsChecker.CheckKPP("773601001"));
            Assert.True(BankPaymentDetailsChecker.CheckKPP("7736AB001"));
            Assert.False(BankPaymentDetailsChecker.CheckKPP("77360100"));
            Assert.False(BankPaymentDetailsChecker.CheckKPP("7736ab001"));
        }

        [Fact]
        public void AccountKeyMustMatchTheBic()
        {
            Assert.True(BankPaymentDetailsChecker.CheckAccount("40702810938000060473"));
            Assert.False(BankPaymentDetailsChecker.CheckAccount("4070281093800006047"));
            // БИК банка и счёт в нём: ключ 9-я цифра счёта
            Assert.True(BankPaymentDetailsChecker.CheckAccountFreeReq("044525225" + "40702810438000060473"));
            Assert.False(BankPaymentDetailsChecker.CheckAccountFreeReq("044525225" + "40702810938000060473"));
            // счёт в РКЦ (БИК на 000): ключ считается от 5-6 цифр БИК
            Assert.True(BankPaymentDetailsChecker.CheckAccountFreeReq("044501002" + "40101810600000010041"));
        }

        [Fact]
        public void MaskIsFilledWithTheDigitsOfTheValue()
        {
            Assert.Equal("(912) 345-67-89", "9123456789".FillTemplate("(***) ***-**-**"));
            Assert.Equal("(912) 345-67-89", "912 345-67-89".FillTemplate("(***) ***-**-**"));
            Assert.Equal("(912) 3**-**-**", "9123".FillTemplate("(***) ***-**-**"));
            Assert.Equal("(912) ***-**-**", "(***) ***-**-**".ReplaceFirstSymbol('*', "9").ReplaceFirstSymbol('*', "1").ReplaceFirstSymbol('*', "2"));
            Assert.Equal("(91*) ***-**-**", "(912) ***-**-**".ReplaceLastDigit('*'));
            Assert.Equal("(***) ***-**-**", "(***) ***-**-**".ReplaceLastDigit('*'));
        }
    }
}
