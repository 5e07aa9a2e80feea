/*
 * Builds a history window of bill and coin encashments. The constructor turns each bill record and
 * each coin record from the two data-access objects into an IncassationToShow, which works out a
 * piece count and a country-weighted sum, and then sorts the list newest first. Each record
 * becomes one row of five TextBlocks: dictTB maps a clicked cell back to its record, and dictInc
 * maps a record to its cells so the selection can be repainted. PrevI holds the index of the
 * selected record in FullIncassations. The click handler, the previous and next buttons and the
 * duplicate print button all read or move it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ClientServer;
using pelranix;
using devices;
using System.Linq;

namespace windows
{
    /// <summary>
    /// One display row of the history. It holds a count per denomination slot, the time, a
    /// registration text and a coin flag. The constructor derives TotalSumm and TotalCount from the
    /// slots once. Which real denomination a slot holds depends on the country, because the
    /// window's constructor fills the slots differently per country.
    /// </summary>
    public class IncassationToShow
    {
        /// <summary>
        /// Piece counts per slot. For Ukraine bills, money50 holds the first nominal, and money200
        /// is weighted as 20000 in the sum.
        /// </summary>
        private long money1;
        private long money2;
        private long money5;
        private long money10;
        private long money50;
        private long money100;
        private long money200;
        private long money500;
        private long money1000;
        private long money2000;
        private long money5000;
        private long money10000;

        private DateTime incassationtime;
        /// <summary>
        /// Stored as display text ("Да"/"Нет") rather than a bool, because it is shown directly as
        /// the last column.
        /// </summary>
        private string isserverregistrated;
        private bool iscoinincassation;
        private long totalsumm;
        private long totalcount;
        /// <summary>
        /// Leaves every field at its default: zero counts, DateTime.MinValue, a null registration
        /// text and zero totals.
        /// </summary>
        public IncassationToShow() { }
        /// <summary>
        /// The parameter order differs from the field order: in_money200, in_money2000 and
        /// in_money10000 come after in_money5000. Callers must match this positional order exactly.
        /// </summary>
        public IncassationToShow(long in_money1, long in_money2, long in_money5, long in_money10, long in_money50
            , long in_money100, long in_money500, long in_money1000, long in_money5000
            , long in_money200, long in_money2000, long in_money10000, DateTime in_incassationtime
            , string in_isserverregistrated, bool in_iscoinincassation, Country currentCountry)
        {
            this.money1 = in_money1;
            this.money2 = in_money2;
            this.money5 = in_money5;
            this.money10 = in_money10;
            this.money50 = in_money50;
            this.money100 = in_money100;
            this.money500 = in_money500;
            this.money1000 = in_money1000;
            this.money5000 = in_money5000;
            this.money10000 = in_money10000;
            this.money200 = in_money200;
            this.money2000 = in_money2000;
            this.incassationtime = in_incassationtime;
            this.isserverregistrated = in_isserverregistrated;
            this.iscoinincassation = in_iscoinincassation;
            // Russia weights each slot by its own name. For example, money10=3 and money100=2 give
            // 3*10+2*100 = 230. money10000 is not part of this sum.
            if (currentCountry == Country.Russia)
            {
                totalsumm =
                    money1 * 1 +
                    money2 * 2 +
                    money5 * 5 +
                    money10 * 10 +
                    money50 * 50 +
                    money100 * 100 +
                    money500 * 500 +
                    money1000 * 1000 +
                    money5000 * 5000 +
                    money200 * 200 +
                    money2000 * 2000;
            }
            // Ukraine uses different weights from the slot names: money1 counts as 10, money50 as
            // 200 and money200 as 20000. The same slots are read back in this meaning by
            // IncInfoShow and by the print button.
            if (currentCountry == Country.Ukraine)
            {
                totalsumm =
                    money1 * 10 +
                    money2 * 20 +
                    money5 * 50 +
                    money10 * 100 +
                    money50 * 200 +
                    money100 * 500 +
                    money500 * 1000 +
                    money1000 * 2000 +
                    money5000 * 5000 +
                    money10000 * 10000 +
                    money200 * 20000;
            }

            // Kazakhstan sums only the first six slots, with weights 1, 5, 10, 20, 50 and 100. A
            // country outside the three branches leaves totalsumm at zero.
            if (currentCountry == Country.Kazakhstan)
            {
                totalsumm =
                    money1 * 1 +
                    money2 * 5 +
                    money5 * 10 +
                    money10 * 20 +
                    money50 * 50 +
                    money100 * 100;
            }

            // The count adds all twelve slots, whatever the country. For example, 3 pieces in one
            // slot and 2 in another give 5.
            totalcount = money1 + money2 + money5 + money10 + money50
            + money100 + money500 + money1000 + money5000 + money10000
            + money200 + money2000;
        }

        public long Money1
        {
            get
            {
                return money1;
            }
            set
            {
                money1 = value;
            }
        }
        public long Money2
        {
            get
            {
                return money2;
            }
            set
            {
                money2 = value;
            }
        }
        public long Money5
        {
            get
            {
                return money5;
            }
            set
            {
                money5 = value;
            }
        }
        public long Money10
        {
            get
            {
                return money10;
            }
            set
            {
                money10 = value;
            }
        }
        public long Money50
        {
            get
            {
                return money50;
            }
            set
            {
                money50 = value;
            }
        }
        public long Money100
        {
            get
            {
                return money100;
            }
            set
            {
                money100 = value;
            }
        }
        public long Money500
        {
            get
            {
                return money500;
            }
            set
            {
                money500 = value;
            }
        }
        public long Money1000
        {
            get
            {
                return money1000;
            }
            set
            {
                money1000 = value;
            }
        }
        public long Money5000
        {
            get
            {
                return money5000;
            }
            set
            {
                money5000 = value;
            }
        }
        public long Money10000
        {
            get
            {
                return money10000;
            }
            set
            {
                money10000 = value;
            }
        }
        public long Money200
        {
            get
            {
                return money200;
            }
            set
            {
                money200 = value;
            }
        }
        public long Money2000
        {
            get
            {
                return money2000;
            }
            set
            {
                money2000 = value;
            }
        }
        public DateTime IncassationTime
        {
            get
            {
                return incassationtime;
            }
            set
            {
                incassationtime = value;
            }
        }
        public string IsServerRegistrated
        {
            get
            {
                return isserverregistrated;
            }
            set
            {
                isserverregistrated = value;
            }
        }

        public bool IsCoinIncassation
        {
            get
            {
                return iscoinincassation;
            }
            set
            {
                iscoinincassation = value;
            }
        }
        /// <summary>
        /// Writing TotalSumm or TotalCount, or changing a Money property after construction, does
        /// not recompute the other; both totals are fixed by the constructor.
        /// </summary>
        public long TotalSumm
        {
            get
            {
                return totalsumm;
            }
            set
            {
                totalsumm = value;
            }
        }
        public long TotalCount
        {
            get
            {
                return totalcount;
            }
            set
            {
                totalcount = value;
            }
        }
    }

    /// <summary>
    /// Логика взаимодействия для IncassationHistoryWindow.xaml
    /// </summary>
    public partial class IncassationHistoryWindow : Window
    {
        /// <summary>
        /// Kept for the PrintEmptyLine flag that the duplicate print passes on.
        /// </summary>
        private ClientSettings clientSetting { get; set; }

        #region moneyFormat
        /// <summary>
        /// Returns its argument unchanged, so the sum column shows the plain digits of TotalSumm.
        /// </summary>
        private static String moneyFormat(String arg)
        {
            return arg;
        }
        #endregion

        /// <summary>
        /// All records, sorted newest first after construction. PrevI and the previous and next
        /// buttons index into this order.
        /// </summary>
        private List<IncassationToShow> FullIncassations;
        /// <summary>
        /// Maps every cell to its record, so a click on any of a row's five cells selects that row.
        /// </summary>
        Dictionary<TextBlock, IncassationToShow> dictTB;
        /// <summary>
        /// Maps a record to its five cells, so the whole row can be highlighted or cleared.
        /// IncassationToShow keeps default reference equality, so two records with equal values are
        /// still separate keys.
        /// </summary>
        Dictionary<IncassationToShow, List<TextBlock>> dictInc;
        private readonly String PATH = AppDomain.CurrentDomain.BaseDirectory;
        private IPrinter printer;
        private SerializableDictionary<String, String> sDictionary;
        private Country currentCountry;
        /// <summary>
        /// Index of the selected record in FullIncassations, or -1 before the first selection.
        /// </summary>
        private int PrevI;
        /// <summary>
        /// Background of each row panel; it shows through cells whose own background is
        /// transparent.
        /// </summary>
        private readonly Color lineColor =
            Color.FromArgb(0xFF, 0xD1, 0xBE, 0xD1);
        /// <summary>
        /// Fill painted on every cell of the selected row.
        /// </summary>
        private readonly Color selectionColor =
            Color.FromArgb(0xFF, 0x97, 0x7C, 0x97);

        #region IncassationIndex
        /// <summary>
        /// Linear search by reference; == compares references here because the class defines no
        /// operator. Returns -1 if the record is not in the list.
        /// </summary>
        private int IncassationIndex(IncassationToShow arg)
        {
            for (int i = 0; i < FullIncassations.Count; i++)
            {
                if (FullIncassations[i] == arg)
                    return i;
            }
            return -1;
        }
        #endregion

        #region OnDataRowClick
        /// <summary>
        /// Shared by mouse clicks and by the constructor and navigation buttons, which pass the
        /// first cell of the target row as sender.
        /// </summary>
        private void OnDataRowClick(Object sender, EventArgs args)
        {
            IncassationToShow arg = dictTB[(TextBlock)sender];

            IncInfoShow(arg, currentCountry);

            // On the first selection PrevI is -1, so there is no earlier highlight to clear.
            if (PrevI != -1)
            {
                foreach (TextBlock currBlock in dictInc[FullIncassations[PrevI]])
                {
                    // Resets to fully transparent rather than to lineColor, so the row panel's own
                    // lineColor background shows again.
                    currBlock.Background = new SolidColorBrush(Color.FromArgb(0x00,0x00,0x00,0x00));
                }
            }

            foreach (TextBlock currBlock in dictInc[arg])
            {
                currBlock.Background = new SolidColorBrush(selectionColor);
            }
            // PrevI is updated last so the clearing step above still reaches the previously
            // selected row.
            PrevI = IncassationIndex(arg);
        }
        #endregion

        #region IncInfoShow
        /// <summary>
        /// Fills the per-denomination labels for one record. Labels outside the country's branch
        /// are left as they are, and a country outside the three branches updates no label.
        /// </summary>
        private void IncInfoShow(IncassationToShow arg, Country currentCountry)
        {
            if (currentCountry == Country.Russia)
            {
                Cash10.Content = arg.Money10.ToString();
                Cash50.Content = arg.Money50.ToString();
                Cash100.Content = arg.Money100.ToString();
                Cash200.Content = arg.Money200.ToString();
                Cash500.Content = arg.Money500.ToString();
                Cash1000.Content = arg.Money1000.ToString();
                Cash2000.Content = arg.Money2000.ToString();
                Cash5000.Content = arg.Money5000.ToString();

                Cash1.Content = arg.Money1.ToString();
                Cash2.Content = arg.Money2.ToString();
                Cash5.Content = arg.Money5.ToString();
            }

            if (currentCountry == Country.Ukraine)
            {
                Cash1.Content = arg.Money1.ToString();
                Cash2.Content = arg.Money2.ToString();
                Cash5.Content = arg.Money5.ToString();
                Cash10.Content = arg.Money10.ToString();
                Cash50.Content = arg.Money50.ToString();
                Cash100.Content = arg.Money100.ToString();
                Cash200.Content = arg.Money200.ToString();
                Cash500.Content = arg.Money500.ToString();
                Cash1000.Content = arg.Money1000.ToString();
                Cash5000.Content = arg.Money5000.ToString();
                Cash10000.Content = arg.Money10000.ToString();
                // The 20000 label shows Money200, the slot the Ukraine sum weights by 20000.
                Cash20000.Content = arg.Money200.ToString();
            }

            if (currentCountry == Country.Kazakhstan)
            {
                Cash1.Content = arg.Money1.ToString();
                Cash2.Content = arg.Money2.ToString();
                Cash5.Content = arg.Money5.ToString();
                Cash10.Content = arg.Money10.ToString();
                Cash50.Content = arg.Money50.ToString();
                Cash100.Content = arg.Money100.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Every constructor runs through this one, so the XAML controls such as HistoryRows and
        /// the Cash labels exist before rows are built.
        /// </summary>
        public IncassationHistoryWindow()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Loads both encashment lists, maps the nominals into slots per country, sorts them,
        /// builds the rows and selects the newest record.
        /// </summary>
        public IncassationHistoryWindow(windows.Encashments.EncashmentDAL encashmentDal, windows.EncashmentsCoin.EncashmentCoinDAL encashmentCoinDal,
            IPrinter printer, SerializableDictionary<String, String> sDictionary, ClientSettings clientSetting, Country currentCountry)
            : this()
        {
            this.printer = printer;
            this.sDictionary = sDictionary;
            this.clientSetting = clientSetting;
            this.currentCountry = currentCountry;

            // Купюры раскладываются по ячейкам так же, как их собирает печать дубликата.
            FullIncassations = new List<IncassationToShow>();
            foreach (windows.Encashments.EncashmentTerminal e in encashmentDal.Encashments)
            {
                // The leading 0 makes n[k] equal Nominalk, so the 1-based nominal numbers read
                // directly as indexes.
                long[] n = { 0, e.Nominal1, e.Nominal2, e.Nominal3, e.Nominal4, e.Nominal5, e.Nominal6, e.Nominal7, e.Nominal8, e.Nominal9 };
                // A record without a date gets DateTime.MinValue, which puts it last after the
                // descending sort.
                DateTime time = e.EncashmentDate ?? DateTime.MinValue;
                string registered = e.IsRegisteredOnServer ? "Да" : "Нет";
                // For Ukraine, Nominal1 to Nominal5 go into the money50 to money5000 slots,
                // Nominal6 into money10000 and Nominal8 into money200. For Kazakhstan, Nominal1 to
                // Nominal6 go into the first six slots. All other countries take Nominal2 to
                // Nominal9 into money10 onward, and Nominal1 is not used.
                if (currentCountry == Country.Ukraine)
                    FullIncassations.Add(new IncassationToShow(0, 0, 0, 0, n[1], n[2], n[3], n[4], n[5], n[8], 0, n[6], time, registered, false, currentCountry));
                else if (currentCountry == Country.Kazakhstan)
                    FullIncassations.Add(new IncassationToShow(n[1], n[2], n[3], n[4], n[5], n[6], 0, 0, 0, 0, 0, 0, time, registered, false, currentCountry));
                else
                    FullIncassations.Add(new IncassationToShow(0, 0, 0, n[2], n[3], n[4], n[5], n[6], n[7], n[8], n[9], 0, time, registered, false, currentCountry));
            }
            // For coin records, Nominal1 to Nominal4 always fill the money1 to money10 slots, and
            // the coin flag is set to true.
            foreach (windows.EncashmentsCoin.EncashmentCoinTerminal e in encashmentCoinDal.Encashments)
            {
                FullIncassations.Add(new IncassationToShow(e.Nominal1, e.Nominal2, e.Nominal3, e.Nominal4, 0, 0, 0, 0, 0, 0, 0, 0,
                    e.EncashmentDate ?? DateTime.MinValue, e.IsRegisteredOnServer ? "Да" : "Нет", true, currentCountry));
            }
            // Bill and coin records are merged into one newest-first list.
            FullIncassations = FullIncassations.OrderByDescending(i => i.IncassationTime).ToList();

            dictTB = new Dictionary<TextBlock, IncassationToShow>();
            dictInc = new Dictionary<IncassationToShow, List<TextBlock>>();
            PrevI = -1;
            // Each record gets one horizontal panel. Its bottom margin of 1 leaves a gap between
            // rows.
            foreach (IncassationToShow inc in FullIncassations)
            {
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Background = new SolidColorBrush(lineColor), Margin = new Thickness(0, 0, 0, 1) };
                List<TextBlock> cells = new List<TextBlock>();
                // The five columns are the time, the type ("Монеты" for coins, "Купюры" for
                // bills), the piece count, the sum and the registration text.
                foreach (string text in new[] { inc.IncassationTime.ToString("dd.MM.yyyy HH:mm:ss"), inc.IsCoinIncassation ? "Монеты" : "Купюры",
                    inc.TotalCount.ToString(), moneyFormat(inc.TotalSumm.ToString()), inc.IsServerRegistrated })
                {
                    TextBlock cell = new TextBlock { Text = text, Width = 150, Padding = new Thickness(5, 2, 5, 2) };
                    // Each cell gets its own handler, so a click on any column selects the record.
                    cell.MouseDown += OnDataRowClick;
                    dictTB[cell] = inc;
                    cells.Add(cell);
                    row.Children.Add(cell);
                }
                dictInc[inc] = cells;
                HistoryRows.Children.Add(row);
            }
            // Selecting the first, newest row here sets PrevI to 0, which the print and navigation
            // buttons rely on when the list is not empty.
            if (FullIncassations.Count > 0)
                OnDataRowClick(dictInc[FullIncassations[0]][0], EventArgs.Empty);
        }

        #region button1_Click
        /// <summary>
        /// Prints a duplicate of the selected record. Nothing happens when the list is empty or no
        /// printer was supplied.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (FullIncassations.Count > 0 && printer != null)
            {
                // Stays empty unless the coin branch or the Russia or Ukraine bill branch below
                // replaces it.
                String printString=String.Empty;

                //если есть данные для печати дубликата о монетной инкассации
                if (FullIncassations[PrevI].IsCoinIncassation)
                {
                    //формируем текст дубликата для печати
                    printString = ChecksAndText.GetIncassCoinDuplicateCheckText(FullIncassations[PrevI].Money1,
                                                                                FullIncassations[PrevI].Money2,
                                                                                FullIncassations[PrevI].Money5,
                                                                                FullIncassations[PrevI].Money10,
                                                                                FullIncassations[PrevI].IncassationTime,
                                                                                sDictionary["Performer"],
                                                                                sDictionary["Address"],
                                                                                currentCountry,
                                                                                clientSetting.PrintEmptyLine);
                }
                else
                {
                    //формируем текст дубликата для печати
                    if (currentCountry == Country.Russia)
                    {
                        // The Russia bill duplicate gets 0 in its first position, then the money10
                        // to money5000 slots, then money200 and money2000.
                        printString = ChecksAndText.GetIncassDuplicateCheckText(0,
                                                                                FullIncassations[PrevI].Money10,
                                                                                FullIncassations[PrevI].Money50,
                                                                                FullIncassations[PrevI].Money100,
                                                                                FullIncassations[PrevI].Money500,
                                                                                FullIncassations[PrevI].Money1000,
                                                                                FullIncassations[PrevI].Money5000,
                                                                                FullIncassations[PrevI].Money200,
                                                                                FullIncassations[PrevI].Money2000,
                                                                                FullIncassations[PrevI].IncassationTime,
                                                                                sDictionary["Performer"],
                                                                                sDictionary["Address"],
                                                                                currentCountry,
                                                                                clientSetting.PrintEmptyLine);
                    }
                    // The Ukraine bill duplicate gets money50 to money10000 first, then 0,
                    // money200 and 0, in the same slot meaning as the constructor and IncInfoShow.
                    if (currentCountry == Country.Ukraine)
                    {
                        printString = ChecksAndText.GetIncassDuplicateCheckText(FullIncassations[PrevI].Money50,
                                                                                FullIncassations[PrevI].Money100,
                                                                                FullIncassations[PrevI].Money500,
                                                                                FullIncassations[PrevI].Money1000,
                                                                                FullIncassations[PrevI].Money5000,
                                                                                FullIncassations[PrevI].Money10000,
                                                                                0,
                                                                                FullIncassations[PrevI].Money200,
                                                                                0,
                                                                                FullIncassations[PrevI].IncassationTime,
                                                                                sDictionary["Performer"],
                                                                                sDictionary["Address"],
                                                                                currentCountry,
                                                                                clientSetting.PrintEmptyLine);
 
                    }
                }

                //печатаем дубликат
                printer.Print(printString);
            }
        }
        #endregion

        #region button2_Click
        /// <summary>
        /// Moves the selection one row toward the newest record and stops at index 0. For example,
        /// PrevI=3 selects 2; PrevI of 0 or -1 selects 0.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            if (FullIncassations.Count == 0)
                return;
            int i = 0;
            if (PrevI > 0)
                i = PrevI - 1;
            OnDataRowClick(dictInc[FullIncassations[i]][0], EventArgs.Empty);
        }
        #endregion

        #region button3_Click
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            if (FullIncassations.Count == 0)
                return;
            // Moves toward older records and clamps at the last one. For example, with 5 records
            // and PrevI=4, i becomes 5 and is set back to 4; PrevI=-1 gives 0.
            int i = PrevI + 1;
            if (i >= FullIncassations.Count)
                i = FullIncassations.Count - 1;
            OnDataRowClick(dictInc[FullIncassations[i]][0], EventArgs.Empty);
        }
        #endregion

        #region button4_Click
        /// <summary>
        /// Closes the window without printing or changing anything.
        /// </summary>
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
