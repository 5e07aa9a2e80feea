/*
 * Base for screens that check a payment against a provider's limit online. The constructor creates
 * the page, and Inicialize shows the chosen provider and the account string. AfterCreate starts a
 * worker thread that runs SetResult. SetResult asks the web service about the last ProviderItem.
 * If the requested sum is above the returned maximum, it rewrites the sum inside
 * Application.CurrentAccountNumber to that maximum. It then reports the outcome to the page.
 */
using System;
using Pages;
using pelranix;
using UI;

namespace Integrator
{
    public abstract class BaseAuthorizationPricePageType<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, ICheckNumberPricePage, new()
    {
        public abstract void Handle();

        protected BaseAuthorizationPricePageType(App app)
            : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            ICheckNumberPricePage page = (ICheckNumberPricePage)this.Page;
            string accNumber = this.Application.CurrentAccountNumber;
            // Only a ProviderItem is passed to SetProvider; for any other LastItem the page shows
            // just the number.
            if (this.Application.LastItem is ProviderItem)
                page.SetProvider(((ProviderItem)this.Application.LastItem) as MenuItem);
            page.SetNumber(accNumber);
        }

        public override void AfterCreate()
        {
            base.AfterCreate();
            // The check runs on its own thread, so AfterCreate returns without waiting for the web
            // call.
            System.Threading.Thread thr = new System.Threading.Thread(SetResult);
            thr.Start();
        }


        private void SetResult()
        {
            ICheckNumberPricePage page = (ICheckNumberPricePage)this.Page;
            string errMsg = String.Empty;
            decimal maxValue = 0;
            bool isOk = false;
            bool isCorrectAmount = false;

            try
            {
                // Assumes LastItem is a ProviderItem. If anything in the try throws, the empty
                // catch keeps whatever values were set so far, and the page is still given a
                // result.
                isOk = Application.WebService.OnlineCheckNumberPrice(((ProviderItem)Application.LastItem).Service_Id, Application.CurrentAccountNumber, out errMsg, out maxValue);
                if (isOk)
                {
                    if (maxValue > 0)
                    {
                        ClientServer.StringParser param = new ClientServer.StringParser(Application.CurrentAccountNumber);
                        string sum = param.GetParamValue("sum");
                        decimal payAmount = 0;
                        // Both separator forms are tried under the current culture, so "150,50"
                        // and "150.50" can each parse whichever separator the culture expects.
                        bool isStrParsed = decimal.TryParse(sum.Replace(",", "."), out payAmount) || decimal.TryParse(sum.Replace(".", ","), out payAmount);
                        if (isStrParsed && payAmount > maxValue)
                        {
                            string accString = Application.CurrentAccountNumber;
                            // Finds the sum text at or after the first "sum", or from 0 if "sum"
                            // is absent. Example: sum "500" and maxValue 300 swap that "500" for
                            // "300". If the text is not found, Remove gets -1 and throws, and
                            // isCorrectAmount stays false.
                            int sumPos = accString.IndexOf(sum, Math.Max(accString.IndexOf("sum"), 0));
                            Application.CurrentAccountNumber = accString.Remove(sumPos, sum.Length).Insert(sumPos, maxValue.ToString().Replace(".", ","));
                            isCorrectAmount = true;
                        }
                    }
                }
            }
            catch
            {
            }

            page.SetResultAuthorization(isOk, errMsg, maxValue, isCorrectAmount);
        }

        public int TimeOnPage
        {
            get { return 180; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}
