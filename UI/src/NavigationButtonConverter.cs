/*
 * Maps an EnumNavigationButtonNorteRia value to a new instance of the matching NorteRia button
 * class.
 */
using System;


namespace UI
{
    public static class NavigationButtonConverter
    {
        /// <summary>
        /// Each call allocates a fresh object, so two calls with the same value return distinct
        /// instances that are not reference-equal.
        /// </summary>
        public static NavigationButton Convert(EnumNavigationButtonNorteRia obj)
        {
            switch (obj)
            {
                case EnumNavigationButtonNorteRia.Back:
                    return new NorteRiaNavigationButton_Back();
                case EnumNavigationButtonNorteRia.Next:
                    return new NorteRiaNavigationButton_Next();
                case EnumNavigationButtonNorteRia.Menu:
                    return new NorteRiaNavigationButton_Menu();
                case EnumNavigationButtonNorteRia.Pay:
                    return new NorteRiaNavigationButton_Pay();
                case EnumNavigationButtonNorteRia.BackCenter:
                    return new NorteRiaNavigationButton_BackCenter();
                case EnumNavigationButtonNorteRia.PayNow:
                    return new NorteRiaNavigationButton_PayNow();
                case EnumNavigationButtonNorteRia.PayAfter:
                    return new NorteRiaNavigationButton_PayAfter();
                case EnumNavigationButtonNorteRia.SelectProvider:
                    return new NorteRiaNavigationButton_SelectProvider();
                case EnumNavigationButtonNorteRia.FindProvider:
                    return new NorteRiaNavigationButton_FindProvider();
            }
            // Any value without a case, such as an integer cast to the enum, gives null, so
            // callers must check for null.
            return null;
        }
    }
}
