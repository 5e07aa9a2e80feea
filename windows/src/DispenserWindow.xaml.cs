/*
 * Shows the state of a dispenser's one or two cash cassettes, lets the operator record a cassette
 * refill, and runs a single-note test dispense from either cassette. The window reads cassette
 * records through the FillUpMoneyDAL passed in. It writes back with ReplaceCassetes after a refill
 * and with MakeDispense after a successful test, and calls ReDraw after each write so the info
 * text shows the stored state. Cassette 0 is the upper one and cassette 1 the lower one
 * throughout. The refill inputs stay disabled until btnEnableFillUp_Click runs.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using devices;
using pelranix;

namespace windows
{
    /// <summary>
    /// Interaction logic for DispenserWindow.xaml
    /// </summary>
    public partial class DispenserWindow : Window
    {
        /// <summary>
        /// Supplies the model, the cassette count and the test dispenses; CassetCount decides
        /// whether any lower-cassette control is used.
        /// </summary>
        private IDispenser Dispenser;
        /// <summary>
        /// Holds the cassette records; Current.IsEmpty means no refill has been stored yet, and
        /// most actions here refuse or skip work in that case.
        /// </summary>
        private FillUpMoneyDAL DAL;                

        public DispenserWindow(IDispenser dispenser, FillUpMoneyDAL dal)
        {
            this.InitializeComponent();
            // Only fills the count lists, so it can run before the fields below are set.
            this.InitControls();

            this.Dispenser = dispenser;
            this.DAL = dal;

            // InitOther and ReDraw both read Dispenser and DAL, so they must follow the two
            // assignments above.
            this.InitOther();
            this.ReDraw();            
        }

        private void InitControls()
        {
            // Both count lists offer the same 15 choices, 100 to 1500 in steps of 100, and
            // btnAcceptFillUp_Click parses the chosen text as the cassette's note count.
            upperCountList.Items.Add("100");
            upperCountList.Items.Add("200");
            upperCountList.Items.Add("300");
            upperCountList.Items.Add("400");
            upperCountList.Items.Add("500");
            upperCountList.Items.Add("600");
            upperCountList.Items.Add("700");
            upperCountList.Items.Add("800");
            upperCountList.Items.Add("900");
            upperCountList.Items.Add("1000");
            upperCountList.Items.Add("1100");
            upperCountList.Items.Add("1200");
            upperCountList.Items.Add("1300");
            upperCountList.Items.Add("1400");
            upperCountList.Items.Add("1500");

            lowerCountList.Items.Add("100");
            lowerCountList.Items.Add("200");
            lowerCountList.Items.Add("300");
            lowerCountList.Items.Add("400");
            lowerCountList.Items.Add("500");
            lowerCountList.Items.Add("600");
            lowerCountList.Items.Add("700");
            lowerCountList.Items.Add("800");
            lowerCountList.Items.Add("900");
            lowerCountList.Items.Add("1000");
            lowerCountList.Items.Add("1100");
            lowerCountList.Items.Add("1200");
            lowerCountList.Items.Add("1300");
            lowerCountList.Items.Add("1400");
            lowerCountList.Items.Add("1500");
        }

        private void InitOther()
        {
            tbTitle.Text = String.Format("Диспенсер Puloon {0}. Количество денежных кассет {1}шт", Dispenser.Model, Dispenser.CassetCount);

            // With no refill recorded there is no setup date to show.
            if (DAL.Current.IsEmpty)
                tbLastFillUp.Text = "Пополнения диспенсера пока не производилось";
            else
                tbLastFillUp.Text = String.Format("Последняя замена кассет - {0:dd.MM.yyyy HH:mm:ss}", DAL.Current.SetUpDate);

            //вначале деактивируем создание нового журнала
            spLower.IsEnabled = spUpper.IsEnabled = false;

            // A single-cassette dispenser has no lower cassette, so its test button is disabled
            // and the info text says so. ReDraw never overwrites that text because it fills the
            // lower info only when CassetCount is above 1.
            if (Dispenser.CassetCount == 1)
            {
                tbLowerInfo.Text = "Нижняя кассета не поддерживается!";
                btnLowerTest.IsEnabled = false;
            }
            else
                btnLowerTest.IsEnabled = true;

            btnUpperTest.IsEnabled = true;
        }

        private void ReDraw()
        {
            // Without a recorded refill the info texts keep whatever InitOther set.
            if (DAL.Current.IsEmpty)
                return;

            CashCasset lower = null;
            // Cassets is indexed by cassette position, 0 upper and 1 lower; the lower entry is
            // read only when the dispenser reports more than one cassette.
            CashCasset upper = DAL.Current.Cassets[0];

            tbUpperInfo.Text = "Верхняя денежная кассета" + Environment.NewLine + upper.ToString() + Environment.NewLine;
            if (upper.HardEmptyFlag)
                tbUpperInfo.Text += "Ответ от диспенсера - кассета пуста";

            if (Dispenser.CassetCount > 1)
            {
                lower = DAL.Current.Cassets[1];

                tbLowerInfo.Text = "Нижняя денежная кассета" + Environment.NewLine + lower.ToString() + Environment.NewLine;
                if (lower.HardEmptyFlag)
                    tbLowerInfo.Text += "Ответ от диспенсера - кассета пуста";
            }
        }

        /// <summary>
        /// Only enables input; nothing is stored until btnAcceptFillUp_Click.
        /// </summary>
        private void btnEnableFillUp_Click(object sender, RoutedEventArgs e)
        {
            spUpper.IsEnabled = true;
            if (Dispenser.CassetCount == 2)
                spLower.IsEnabled = true;
            btnAcceptFillUp.IsEnabled = true;
        }

        private void btnUpperTest_Click(object sender, RoutedEventArgs e)
        {
            List<DispenseResult> res = new List<DispenseResult>();
            // A test needs stored cassette records to record against, so it is refused before any
            // refill.
            if (DAL.Current.IsEmpty)
            {
                MessageBox.Show("Необходимо пополнить диспенсер перед тестированием", "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);                
                return;
            }

            int index = 0;
            // TestDispense takes the cassette position, so 0 tests the upper cassette.
            bool val = Dispenser.TestDispense(index);

            if (val)
            {
                // Records the test as one note taken out of the upper cassette, all of it rejected
                // and none given to the user.
                res.Add(new DispenseResult() { Index = 0, OutCount = 1, UserCount = 0, RejectCount = 1 });
                // The lower cassette gets an entry with only its Index set, so MakeDispense
                // receives one result per stored cassette.
                if (DAL.Current.Cassets.Count == 2)
                    res.Add(new DispenseResult() { Index = 1 });
                
                DAL.MakeDispense(res.ToArray());
                // Redrawn after MakeDispense so the info text reflects the recorded dispense.
                ReDraw();
                MessageBox.Show("Тестирование прошло успешно, проверьте наличие купюры в RejectTray", "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
                MessageBox.Show("Тестирование неуспешно", "Integrator", MessageBoxButton.OK, MessageBoxImage.Exclamation);                         
        }
        private void btnLowerTest_Click(object sender, RoutedEventArgs e)
        {
            List<DispenseResult> res = new List<DispenseResult>();
            if (DAL.Current.IsEmpty)
            {
                MessageBox.Show("Необходимо пополнить диспенсер перед тестированием", "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            int index = 1;
            bool val = Dispenser.TestDispense(index);

            if (val)
            {
                // Unlike the upper test, both entries are added without checking the stored
                // cassette count; here the upper entry carries only its Index.
                res.Add(new DispenseResult() { Index = 0 });
                res.Add(new DispenseResult() { Index = 1, OutCount = 1, UserCount = 0, RejectCount = 1 });

                DAL.MakeDispense(res.ToArray());
                ReDraw();
                MessageBox.Show("Тестирование прошло успешно, проверьте наличие купюры в RejectTray", "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
                MessageBox.Show("Тестирование неуспешно", "Integrator", MessageBoxButton.OK, MessageBoxImage.Exclamation);                         
        }
        private void btnAcceptFillUp_Click(object sender, RoutedEventArgs e)
        {
            List<DispenseAction> acts = new List<DispenseAction>();

            // Both upper selections are required, and a missing one aborts before anything is
            // stored.
            if (upperNominalList.SelectedIndex == -1 || upperCountList.SelectedIndex == -1)
            {
                MessageBox.Show("Необходимо указать все параметры", "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Reads the selected items' text; for example, picking 300 in upperCountList gives a
            // count of 300.
            int nominal = Convert.ToInt32(upperNominalList.Text);
            int count = Convert.ToInt32(upperCountList.Text);
            acts.Add(new DispenseAction() { Index = 0, Count = count, Nominal = nominal });

            // The lower cassette is validated and added only for exactly two cassettes. If its
            // selections are missing, the whole refill is aborted, including the upper action
            // already built.
            if (Dispenser.CassetCount == 2)
            {
                if (lowerNominalList.SelectedIndex == -1 || lowerCountList.SelectedIndex == -1)
                {
                    MessageBox.Show("Необходимо указать все параметры", "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                nominal = Convert.ToInt32(lowerNominalList.Text);
                count = Convert.ToInt32(lowerCountList.Text);
                acts.Add(new DispenseAction() { Index = 1, Count = count, Nominal = nominal });
            }

            // One call replaces all the cassettes at once, with one DispenseAction per cassette
            // position.
            this.DAL.ReplaceCassetes(acts.ToArray());
            this.ReDraw();
            MessageBox.Show("Операция выполнена успешно, обязательно протестируйте выдачу наличных!", "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);            
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
