using System;

namespace Pages.SollaTro
{
    /// <summary>
    /// Interaction logic for FindProviderPage.xaml
    /// </summary>
    public partial class FindProviderPage : NsiStatePage, IFindProviderPage
    {
        /// <summary>
        /// Initialized with an empty delegate so raising the event never needs a null check, even
        /// with no subscribers.
        /// </summary>
        public event Action<string> onFilterChanged = delegate { };
        public FindProviderPage()
        {
            InitializeComponent();
            // Forwards the body control's filter text outward so the owning state sees every
            // keystroke through this page's own event.
            ControlBody.onFilterChanged += (o) => { onFilterChanged(o); };
        }
    }
}
