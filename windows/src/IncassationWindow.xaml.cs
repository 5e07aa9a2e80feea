/*
 * Closes out the banknote and coin counters: each button prints a collection receipt when a
 * printer is present, moves the current encashment of the matching DAL into history, and closes
 * the window. Both paths share the DALs, printer, text dictionary, settings and country passed to
 * the constructor. The "all" button runs the banknote path and then the coin path. Buttons whose
 * current total is zero or below are disabled when the window opens.
 */
#define LICENCING
#define TRACE

using System.Windows;
using System.Windows.Controls;
using ClientServer;
using System;
using windows.Encashments;
using windows.EncashmentsCoin;
using devices;
using pelranix;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для IncassationWindow.xaml
    /// </summary>
    public partial class IncassationWindow : Window
    {
        private EncashmentDAL encashmentsDal;
        private EncashmentCoinDAL encashmentCoinDal;
        private IPrinter printer;
        /// <summary>
        /// Receipt texts, looked up under the keys "Performer", "Address" and "AddCheckText".
        /// </summary>
        private SerializableDictionary<string, string> sDictionary;
        private Country currentCountry;
        /// <summary>
        /// Supplies the PrintEmptyLine flag and the BankIncassation counter used on receipts.
        /// </summary>
        ClientSettings clientSettings { get; set; }

        private bool walletflag = true;
        private bool coinflag = true;

        public IncassationWindow(EncashmentDAL incassationbase, EncashmentCoinDAL incassationcoinbase,
            IPrinter printer, SerializableDictionary<string, string> sDictionary, ClientSettings in_clientSettings, Country country)
        {
            this.encashmentsDal = incassationbase;
            this.encashmentCoinDal = incassationcoinbase;
            this.printer = printer;
            this.sDictionary = sDictionary;
            this.currentCountry = country;
            this.clientSettings = in_clientSettings;
            InitializeComponent();
            // Must follow InitializeComponent, because it sets IsEnabled on buttons created from
            // the XAML.
            SetButtonEnabled();
        }

        private void ButtonWalletIncassation_Click(object sender, RoutedEventArgs e)
        {
            WalletIncassation(this.currentCountry);
            SetButtonEnabled();
            this.Close();
        }

        private void ButttonCoinIncassation_Click(object sender, RoutedEventArgs e)
        {
            CoinIncassation();
            SetButtonEnabled();
            this.Close();
        }

        private void ButttonAllIncassation_Click(object sender, RoutedEventArgs e)
        {
            // Each path catches its own exceptions, so the coin path still runs when the banknote
            // path fails.
            WalletIncassation(this.currentCountry);
            CoinIncassation();
            SetButtonEnabled();
            this.Close();
        }

        private void WalletIncassation(Country currentCountry)
        {
            string checkText = string.Empty;
            try
            {
                if (printer != null)
                {
                    string performer = string.Empty;
                    string address = string.Empty;
                    string addCheckText = string.Empty;
                    // A missing key ends the lookups at that point and leaves the remaining
                    // strings empty. For example, if "Address" is absent, performer keeps its
                    // value while address and addCheckText stay empty.
                    try
                    {
                        performer = sDictionary["Performer"];
                        address = sDictionary["Address"];
                        addCheckText = sDictionary["AddCheckText"];
                    }
                    catch { }
                    if (currentCountry == Country.Belarus)
                    {
                        // Only for terminal id 9231487 is the running BankIncassation number
                        // passed. It is incremented after the text is built, so the receipt shows
                        // the value before the increment. Other Belarus terminals pass 0. The
                        // Belarus path passes Nominal2 through Nominal9.
                        if (PersonData.Data.Terminal_id == 9231487)
                        {
                            checkText = ChecksAndText.GetIncassCheckText(encashmentsDal.CurrentEncashment.Nominal2,
                                encashmentsDal.CurrentEncashment.Nominal3, encashmentsDal.CurrentEncashment.Nominal4,
                                encashmentsDal.CurrentEncashment.Nominal5, encashmentsDal.CurrentEncashment.Nominal6,
                                encashmentsDal.CurrentEncashment.Nominal7, encashmentsDal.CurrentEncashment.Nominal8,
                                encashmentsDal.CurrentEncashment.Nominal9, performer, address, currentCountry, clientSettings.PrintEmptyLine, addCheckText, clientSettings.BankIncassation);
                            clientSettings.BankIncassation += 1;
                        }
                        else
                        {
                            checkText = ChecksAndText.GetIncassCheckText(encashmentsDal.CurrentEncashment.Nominal2,
                                encashmentsDal.CurrentEncashment.Nominal3, encashmentsDal.CurrentEncashment.Nominal4,
                                encashmentsDal.CurrentEncashment.Nominal5, encashmentsDal.CurrentEncashment.Nominal6,
                                encashmentsDal.CurrentEncashment.Nominal7, encashmentsDal.CurrentEncashment.Nominal8,
                                encashmentsDal.CurrentEncashment.Nominal9, performer, address, currentCountry, clientSettings.PrintEmptyLine, addCheckText, 0);
                        }
                    }
                    else
                    {
                        // Other countries pass Nominal1–Nominal6 and Nominal8, with 0 in the
                        // eighth slot, and no bank number.
                        checkText = ChecksAndText.GetIncassCheckText(encashmentsDal.CurrentEncashment.Nominal1,
                            encashmentsDal.CurrentEncashment.Nominal2, encashmentsDal.CurrentEncashment.Nominal3,
                            encashmentsDal.CurrentEncashment.Nominal4, encashmentsDal.CurrentEncashment.Nominal5,
                            encashmentsDal.CurrentEncashment.Nominal6, encashmentsDal.CurrentEncashment.Nominal8,
                            0, performer, address, currentCountry, clientSettings.PrintEmptyLine, addCheckText, 0);
                    }
                    printer.Print(checkText);
                }
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToProgrammerLog("Ошибка формирования чека инкасации");
                pelranix.Logs.AddToExceptionLog(ex);
            }
            // Kept in its own try, so the encashment goes to history even when the printer is null
            // or building or printing the receipt threw.
            try
            {
                encashmentsDal.AddCurrentEncashmentToHistory();
                pelranix.Logs.AddMessageToLog("Терминал инкассирован!");
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToProgrammerLog("Не удалось инкассировать терминал (купюрник)");
                pelranix.Logs.AddToExceptionLog(ex);
            }
        }

        private void CoinIncassation()
        {
            string checkText = string.Empty;
            try
            {
                string addCheckText = string.Empty;
                try
                {
                    addCheckText = sDictionary["AddCheckText"];
                }
                catch { }
                if (printer != null)
                {
                    // Performer and Address are read directly here, unlike AddCheckText. A missing
                    // key throws into the outer catch, which skips printing but still lets the
                    // record reach history.
                    checkText = ChecksAndText.GetIncassCoinCheckText(encashmentCoinDal.CurrentEncashment.Nominal1,
                        encashmentCoinDal.CurrentEncashment.Nominal2, encashmentCoinDal.CurrentEncashment.Nominal3,
                        encashmentCoinDal.CurrentEncashment.Nominal4, sDictionary["Performer"],
                        sDictionary["Address"], currentCountry, clientSettings.PrintEmptyLine, addCheckText);
                    printer.Print(checkText);
                }
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToProgrammerLog("Ошибка формирования чека инкасации");
                pelranix.Logs.AddToExceptionLog(ex);
            }
            try
            {
                encashmentCoinDal.AddCurrentEncashmentToHistory();
                pelranix.Logs.AddMessageToLog("Терминал инкассирован!");
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToProgrammerLog("Не удалось инкассировать терминал (монетник)");
                pelranix.Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Only disables and never re-enables. "All" needs both totals positive. Example: banknotes
        /// 500 and coins 0 leave the banknote button enabled and disable the coin and all buttons.
        /// </summary>
        private void SetButtonEnabled()
        {
            if (encashmentsDal.CurrentEncashment.TotalSumm <= 0)
            {
                ButtonWalletIncassation.IsEnabled = false;
            }
            if (encashmentCoinDal.CurrentEncashment.TotalSumm <= 0)
            {
                ButttonCoinIncassation.IsEnabled = false;
            }
            if ((encashmentsDal.CurrentEncashment.TotalSumm <= 0) || (encashmentCoinDal.CurrentEncashment.TotalSumm <= 0))
            {
                ButttonAllIncassation.IsEnabled = false;
            }
        }

        private void ButttonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
