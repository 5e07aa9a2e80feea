/*
 * A generic enter-number screen for SollaTro providers, with the page type as its parameter.
 * Inicialize runs the base setup and then, when the page supports multiforms, gives it the
 * Kazakhstan multiform model for the last item's visualization id. Back and the timeout both
 * return to the SollaTro index built by the factory. Next chooses an authorization screen from the
 * last selected provider. Leaving the screen disposes the page.
 */
using System;
using System.Windows.Controls;

using ClientServer;
using Integrator.States.SollaTro.Factories;
using Pages;

using pelranix;
using UI;

namespace Integrator.States.SollaTro
{
    /// <summary>
    /// Типовой класс метного плательщика для SollaTro
    /// </summary>
    public class SollaTroIndividualProvider<T> : BaseEnterNumberPageType<T>
        where T : Page, IEnterNumberPage, new()
    {
        public SollaTroIndividualProvider(App app)
            : base(app)
        {


        }

        public override void Handle()
        {
            Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();

            // Казахстанские получатели берут мультиформу из своей таблицы
            var multiform_page = Page as IEnterNumberMultiFormPage;
            // LastItem is read only when the page supports multiforms. The same visualization id
            // is used both to check for a model and to fetch it.
            if (multiform_page != null && MultiFormFactoryKZ.IsMultiform(Application.LastItem.VisualizationID))
                multiform_page.SetModel(MultiFormFactoryKZ.GetModel(Application.LastItem.VisualizationID));
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Any exception in navigation is caught without logging, and the screen stays as it
            // is.
            try
            {
                if (obj != null)
                {
                    if (obj is SollaTroNavigationButton)
                    {
                        // Back is handled before LastItem is cast, so it works whatever the last
                        // item is.
                        if (obj is SollaTroNavigationButton_Back)
                        {
                            Handle();
                            return;
                        }

                        // The direct cast throws when LastItem is not a ProviderItem. The empty
                        // catch below then leaves the screen in place.
                        ProviderItem lastitem = (ProviderItem)Application.LastItem;

                        // Checks run in order: choice provider, invoice provider, then
                        // NeedAuthorization, and the first match wins. With no match the screen
                        // stays.
                        if (obj is SollaTroNavigationButton_Next)
                        {
                            // A service that is both a choice provider and an invoice provider
                            // goes to the choice screen, because that test comes first.
                            if (Invoice.IsChoiceProvider((Application.LastItem as ProviderItem).Service_Id))
                            {
                                Application.CurrentPageType = new SollaTroAuthorizationChoice(Application);
                            }
                            else if (Invoice.IsInvoiceProvider((Application.LastItem as ProviderItem).Service_Id))
                            {
                                Application.CurrentPageType = new SollaTroAuthorizationExtended(Application);
                            }
                            else if (lastitem.NeedAuthorization)
                            {
                                Application.CurrentPageType = new SollaTroAuthorization(Application);
                            }
                            return;
                        }
                    }
                }
            }
            catch
            { }
        }

        public override void BeforeNavigateOnNextPage()
        {
            // The base cleanup runs before the page is disposed.
            base.BeforeNavigateOnNextPage();

            // When leaving, the page is disposed if it implements IDisposable.
            IDisposable page = Page as IDisposable;
            if (page != null)
            {
                page.Dispose();
            }
        }
    }

}
