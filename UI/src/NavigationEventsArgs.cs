/*
 * Event data naming which NorteRia navigation button was clicked; the private setter fixes it at
 * construction.
 */
using System;


namespace UI
{
    public class NavigationEventsArgs : EventArgs
    {
        EnumNavigationButtonNorteRia button;

        public NavigationEventsArgs(EnumNavigationButtonNorteRia clickedButton)
        {
            ClickedButton = clickedButton;
        }

        public EnumNavigationButtonNorteRia ClickedButton
        {
            get { return button; }
            private set { button = value; }
        }
    }
}
