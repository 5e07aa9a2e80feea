/*
 * Runs a slot-machine game screen that keeps credits, a per-line bet, a selected line count and a
 * pending win, and queues a label update onto the UI thread each time one of those setters runs. A
 * start click runs GameStep on a new thread. GameStep deducts the stake, gets a reel combination
 * from CombinationGeneratorFacade and shows it on Baraban; on a win it credits the amount after a
 * four-second pause, unless a new spin starts or the double game begins first. The double button
 * switches to a card game, where a line button or a card click picks a card and OpenCardAsync
 * doubles, keeps or clears the win. The next GameStep in DoubleGame mode returns to waiting and
 * credits whatever win remains. Button images come from a fixed folder, and frame images come from
 * a folder chosen by the global slots type.
 */
namespace SLotControl
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using System.Windows.Threading;

    using SLotControl.Algorithms;

    using UISlotControl;

    public partial class SlotControl : UserControl, ISlot
    {
        /// <summary>
        /// Base folder for the shared button, line and border images, built from the process's
        /// current directory so the images resolve relative to where the program was started.
        /// </summary>
        private readonly string PATH = Environment.CurrentDirectory + "/Rent/Loto/";

        /// <summary>
        /// How long ChargeWin sleeps before crediting a spin's win; during this window the player
        /// can press double instead of collecting.
        /// </summary>
        private readonly TimeSpan WAIT_TIME = TimeSpan.FromSeconds(4);

        /// <summary>
        /// Backing field written only by the BetPerLine setter, which caps and validates it.
        /// </summary>
        private int _betPerLine;

        private int _paid;

        private int _credits;

        private int _win;

        private LineCount _currentLineCount;

        /// <summary>
        /// Mode and line count are set before BetPerLine because the BetPerLine setter reads
        /// CurrentLineCount and Credits. Credits is still zero at that point, so the setter's
        /// credit check fails and its fallback stores 1, which is the requested value anyway.
        /// </summary>
        public SlotControl()
        {
            InitializeComponent();

            CombinationBase = new WinCombinationBase2();

            CurrentMode = GameMode.Wait;
            CurrentLineCount = LineCount.Line1;

            this.BetPerLine = 1;

            this.Credits = 0;
            this.Paid = 0;

            // Runs after the state is set up so that its closing CurrentLineCount assignment
            // paints the line buttons and the bet label.
            InicializeUI();

            // Lets a click on a card pick that card in the double game, by the same path the line
            // buttons use.
            this.Cards.onOpenCard += Cards_onOpenCard;
        }

        /// <summary>
        /// Chooses the folder for the frame images from GLobalSlotsSettings.SlotsType; any type not
        /// listed falls back to the strawberry folder. The choice is made on each read, so it
        /// follows the global setting at the moment of the call.
        /// </summary>
        private string FULL_PATH
        {
            get
            {
                if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Monkey)
                {
                    return Environment.CurrentDirectory + "/Rent/Loto/monkey/";
                }

                if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.LuckyHaunter)
                {
                    return Environment.CurrentDirectory + "/Rent/Loto/haunter/";
                }

                if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Toad)
                {
                    return Environment.CurrentDirectory + "/Rent/Loto/toad/";
                }

                if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Resident)
                {
                    return Environment.CurrentDirectory + "/Rent/Loto/resident/";
                }

                return Environment.CurrentDirectory + "/Rent/Loto/strawberry/";
            }
        }

        /// <summary>
        /// Raised by the exit button; a click does nothing if no handler is attached.
        /// </summary>
        public event Action onExitButtonClick;

        /// <summary>
        /// The setter stores the value at once but repaints the bet label and the five line buttons
        /// later on the UI thread. That lets GameStep, which runs on a worker thread, change the
        /// line count.
        /// </summary>
        private LineCount CurrentLineCount
        {
            get
            {
                return _currentLineCount;
            }

            set
            {
                _currentLineCount = value;

                this.Dispatcher.BeginInvoke(
                    new ThreadStart(
                        () =>
                            {
                                // Bet is read when the queued delegate runs, not when the setter
                                // was called, so the label shows the per-line bet current at that
                                // moment.
                                this.lblBet.Content = this.Bet.ToString();
                                // Any exception while building the images is swallowed. Buttons
                                // assigned before the failing image keep their new image, and the
                                // rest keep their old one.
                                try
                                {
                                    // The selected count gets its plain image and the other four
                                    // get their "_d" variant. A value outside these five cases
                                    // leaves every image unchanged.
                                    switch (value)
                                    {
                                        case LineCount.Line1:
                                            this.btnLine1.Source =
                                                new BitmapImage(new Uri(PATH + "line1.png"));
                                            this.btnLine3.Source =
                                                new BitmapImage(new Uri(PATH + "line3_d.png"));
                                            this.btnLine5.Source =
                                                new BitmapImage(new Uri(PATH + "line5_d.png"));
                                            this.btnLine7.Source =
                                                new BitmapImage(new Uri(PATH + "line7_d.png"));
                                            this.btnLine9.Source =
                                                new BitmapImage(new Uri(PATH + "line9_d.png"));
                                            break;

                                        case LineCount.Line3:
                                            this.btnLine1.Source =
                                                new BitmapImage(new Uri(PATH + "line1_d.png"));
                                            this.btnLine3.Source =
                                                new BitmapImage(new Uri(PATH + "line3.png"));
                                            this.btnLine5.Source =
                                                new BitmapImage(new Uri(PATH + "line5_d.png"));
                                            this.btnLine7.Source =
                                                new BitmapImage(new Uri(PATH + "line7_d.png"));
                                            this.btnLine9.Source =
                                                new BitmapImage(new Uri(PATH + "line9_d.png"));
                                            break;

                                        case LineCount.Line5:
                                            this.btnLine1.Source =
                                                new BitmapImage(new Uri(PATH + "line1_d.png"));
                                            this.btnLine3.Source =
                                                new BitmapImage(new Uri(PATH + "line3_d.png"));
                                            this.btnLine5.Source =
                                                new BitmapImage(new Uri(PATH + "line5.png"));
                                            this.btnLine7.Source =
                                                new BitmapImage(new Uri(PATH + "line7_d.png"));
                                            this.btnLine9.Source =
                                                new BitmapImage(new Uri(PATH + "line9_d.png"));
                                            break;

                                        case LineCount.Line7:
                                            this.btnLine1.Source =
                                                new BitmapImage(new Uri(PATH + "line1_d.png"));
                                            this.btnLine3.Source =
                                                new BitmapImage(new Uri(PATH + "line3_d.png"));
                                            this.btnLine5.Source =
                                                new BitmapImage(new Uri(PATH + "line5_d.png"));
                                            this.btnLine7.Source =
                                                new BitmapImage(new Uri(PATH + "line7.png"));
                                            this.btnLine9.Source =
                                                new BitmapImage(new Uri(PATH + "line9_d.png"));
                                            break;

                                        case LineCount.Line9:
                                            this.btnLine1.Source =
                                                new BitmapImage(new Uri(PATH + "line1_d.png"));
                                            this.btnLine3.Source =
                                                new BitmapImage(new Uri(PATH + "line3_d.png"));
                                            this.btnLine5.Source =
                                                new BitmapImage(new Uri(PATH + "line5_d.png"));
                                            this.btnLine7.Source =
                                                new BitmapImage(new Uri(PATH + "line7_d.png"));
                                            this.btnLine9.Source =
                                                new BitmapImage(new Uri(PATH + "line9.png"));
                                            break;
                                    }
                                }
                                catch
                                {
                                }
                            }));
            }
        }

        /// <summary>
        /// Drives the game: Wait accepts bet, line, double and start clicks; Revolve marks a spin
        /// in progress; DoubleGame routes the line buttons to card picks. Only this class assigns
        /// it.
        /// </summary>
        public GameMode CurrentMode { get; private set; }

        /// <summary>
        /// Total stake per spin is the per-line bet times the integer value of the line count. For
        /// example, a per-line bet of 5 with a count whose integer value is 9 gives 45.
        /// </summary>
        private int Bet
        {
            get
            {
                return this.BetPerLine * (int)this.CurrentLineCount;
            }
        }

        /// <summary>
        /// A requested value above 50 wraps to 1, and so does one whose stake exceeds Credits. For
        /// example, with 3 credits and a count whose integer value is 3, asking for 2 (stake 6)
        /// stores 1.
        /// </summary>
        private int BetPerLine
        {
            get
            {
                return _betPerLine;
            }

            set
            {
                if (value > 50)
                {
                    value = 1;
                }

                // The fallback of 1 is stored without checking it against Credits; MayBeStart is
                // what decides whether a spin can go ahead.
                if (value * (int)this.CurrentLineCount <= this.Credits)
                {
                    _betPerLine = value;
                }
                else
                {
                    _betPerLine = 1;
                }

                // Values never exceed 50, so they have at most two digits. A single digit is
                // padded with a space, before it on lblBetPerLine and after it on lblBetPerLine2,
                // so both labels always show two characters.
                if (_betPerLine > 9)
                {
                    this.Dispatcher.BeginInvoke(
                        new ThreadStart(
                            () =>
                                {
                                    this.lblBetPerLine.Content = _betPerLine.ToString();
                                    this.lblBetPerLine2.Content = _betPerLine.ToString();
                                }));
                }
                else
                {
                    this.Dispatcher.BeginInvoke(
                        new ThreadStart(
                            () =>
                                {
                                    this.lblBetPerLine.Content = " " + _betPerLine;
                                    this.lblBetPerLine2.Content = _betPerLine + " ";
                                }));
                }

                // The total-stake label is refreshed too, because Bet depends on the per-line
                // value just stored.
                this.Dispatcher.BeginInvoke(
                    new ThreadStart(
                        () =>
                            {
                                this.lblBet.Content = this.Bet.ToString();
                            }));
            }
        }

        /// <summary>
        /// Amount credited by the last delayed payout. GameStep resets it to 0 at the start of each
        /// spin.
        /// </summary>
        private int Paid
        {
            get
            {
                return _paid;
            }

            set
            {
                _paid = value;

                this.Dispatcher.BeginInvoke(
                    new ThreadStart(
                        () =>
                            {
                                this.lblPaid.Content = _paid.ToString();
                            }));
            }
        }

        /// <summary>
        /// Player balance, readable from outside. Outside code can raise it only through AddMoney;
        /// spins lower it by the stake and payouts raise it.
        /// </summary>
        public int Credits
        {
            get
            {
                return _credits;
            }

            private set
            {
                _credits = value;

                this.Dispatcher.BeginInvoke(
                    new ThreadStart(
                        () =>
                            {
                                this.lblCredits.Content = _credits.ToString();
                            }));
            }
        }

        /// <summary>
        /// Winnings not yet added to Credits; the label is blank while the value is zero. ChargeWin
        /// moves the amount into Credits, and the double game can change it first.
        /// </summary>
        private int Win
        {
            get
            {
                return _win;
            }

            set
            {
                _win = value;

                this.Dispatcher.BeginInvoke(
                    new ThreadStart(
                        () =>
                            {
                                if (_win == 0)
                                {
                                    this.lblWin.Content = "";
                                }
                                else
                                {
                                    this.lblWin.Content = "Win: " + _win;
                                }
                            }));
            }
        }

        /// <summary>
        /// Counts spins. Each delayed ChargeWin carries the count from its own spin, so it does
        /// nothing once a later spin has incremented the counter.
        /// </summary>
        private int StepCounter { get; set; }

        private ICombinationGenerator Generator { get; set; }

        private IWinCombinationBase CombinationBase { get; set; }

        /// <summary>
        /// Loads images in two separate try blocks so a failure among the frame images leaves the
        /// button images in place. It then applies per-theme label positions and colours and
        /// finally selects one line.
        /// </summary>
        private void InicializeUI()
        {
            try
            {
                this.btnStart.Source = new BitmapImage(new Uri(PATH + "start.png"));
                this.btnDouble.Source = new BitmapImage(new Uri(PATH + "double.png"));
                this.btnBet.Source = new BitmapImage(new Uri(PATH + "bet.png"));
                this.btnExit.Source = new BitmapImage(new Uri(PATH + "exit.png"));
            }
            catch
            {
            }

            // The first image that fails stops this block, so later frame and border images stay
            // unset.
            try
            {
                this.headImage.Source = new BitmapImage(new Uri(FULL_PATH + "Head.png"));
                this.buttomImage.Source = new BitmapImage(new Uri(FULL_PATH + "Buttom.png"));
                this.rightImage.Source = new BitmapImage(new Uri(FULL_PATH + "Right.png"));
                this.leftImage.Source = new BitmapImage(new Uri(FULL_PATH + "Left.png"));
                this.borderHead.Source = new BitmapImage(new Uri(PATH + "BorderHead.Png"));
                this.borderLeft.Source = new BitmapImage(new Uri(PATH + "BorderLeft.Png"));
                this.borderRight.Source = new BitmapImage(new Uri(PATH + "BorderRight.Png"));
                this.borderButtom.Source = new BitmapImage(new Uri(PATH + "BorderButtom.Png"));
                this.borderCornerLeft.Source =
                    new BitmapImage(new Uri(PATH + "BorderCornerLeft.Png"));
                this.borderCornerRight.Source =
                    new BitmapImage(new Uri(PATH + "BorderCornerRight.Png"));
            }
            catch
            {
            }

            // A slots type that matches none of these branches keeps the positions and colours the
            // labels already had.
            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Monkey)
            {
                Canvas.SetTop(this.lblPaid, 18);
                Canvas.SetTop(this.lblCredits, 18);
                Canvas.SetTop(this.lblBet, 18);
                Canvas.SetTop(this.paidLabel, 21);
                Canvas.SetTop(this.creditsLabel, 21);
                Canvas.SetTop(this.betLabel, 21);

                Canvas.SetTop(this.lblBetPerLine, 71);
                Canvas.SetLeft(this.lblBetPerLine, 17);
                this.lblBetPerLine.Foreground = System.Windows.Media.Brushes.Yellow;
                Canvas.SetTop(this.lblBetPerLine2, 71);
                Canvas.SetRight(this.lblBetPerLine2, 18);
                this.lblBetPerLine2.Foreground = System.Windows.Media.Brushes.Yellow;

                this.lblWin.Foreground = System.Windows.Media.Brushes.Yellow;
            }

            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.LuckyHaunter)
            {
                Canvas.SetTop(this.lblPaid, 4);
                Canvas.SetTop(this.lblCredits, 4);
                Canvas.SetTop(this.lblBet, 4);
                Canvas.SetTop(this.paidLabel, 6);
                Canvas.SetTop(this.creditsLabel, 6);
                Canvas.SetTop(this.betLabel, 6);

                Canvas.SetTop(this.lblBetPerLine, 61);
                Canvas.SetLeft(this.lblBetPerLine, 0);
                Canvas.SetTop(this.lblBetPerLine2, 61);
                Canvas.SetRight(this.lblBetPerLine2, 5);
                this.lblWin.Foreground = System.Windows.Media.Brushes.Yellow;
            }

            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Toad)
            {
                this.paidLabel.Foreground = System.Windows.Media.Brushes.White;
                this.creditsLabel.Foreground = System.Windows.Media.Brushes.White;
                this.betLabel.Foreground = System.Windows.Media.Brushes.White;
                this.lblPaid.Foreground = System.Windows.Media.Brushes.White;
                this.lblCredits.Foreground = System.Windows.Media.Brushes.White;
                this.lblBet.Foreground = System.Windows.Media.Brushes.White;
                Canvas.SetTop(this.lblPaid, 12);
                Canvas.SetTop(this.lblCredits, 12);
                Canvas.SetTop(this.lblBet, 16);
                Canvas.SetTop(this.paidLabel, 16);
                Canvas.SetTop(this.creditsLabel, 16);
                Canvas.SetTop(this.betLabel, 18);

                Canvas.SetLeft(this.lblPaid, 170);
                Canvas.SetLeft(this.lblBet, 596);

                Canvas.SetLeft(this.paidLabel, 56);
                Canvas.SetLeft(this.creditsLabel, 260);
                Canvas.SetLeft(this.betLabel, 470);

                Canvas.SetTop(this.lblBetPerLine, 57);
                Canvas.SetLeft(this.lblBetPerLine, 7);
                this.lblBetPerLine.Foreground = System.Windows.Media.Brushes.Yellow;
                Canvas.SetTop(this.lblBetPerLine2, 57);
                Canvas.SetRight(this.lblBetPerLine2, 12);
                this.lblBetPerLine2.Foreground = System.Windows.Media.Brushes.Yellow;

                this.lblWin.Foreground = System.Windows.Media.Brushes.Yellow;
                Canvas.SetTop(this.lblWin, 37);
                Canvas.SetRight(this.lblWin, 150);
            }

            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Resident)
            {
                Canvas.SetTop(this.lblWin, 32);
                Canvas.SetRight(this.lblWin, 80);
            }

            // Assigning through the property repaints the line buttons with Line1 shown as
            // selected.
            this.CurrentLineCount = LineCount.Line1;
        }

        /// <summary>
        /// Reports whether switching to the given line count keeps the stake within Credits at the
        /// current per-line bet. For example, a per-line bet of 2 with 5 credits rejects a count
        /// whose integer value is 3, because 6 exceeds 5.
        /// </summary>
        private bool GameOnLineIsEnable(LineCount lines)
        {
            if ((int)lines * this.BetPerLine > this.Credits)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A stake equal to the balance still counts as affordable: Bet 9 with Credits 9 allows a
        /// spin.
        /// </summary>
        private bool MayBeStart()
        {
            if (this.Bet > this.Credits)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shrinks the line count first, one step per loop pass, and lowers the per-line bet only
        /// once Line1 is reached. The bet then drops one at a time and stops at 1 even if the stake
        /// still exceeds Credits. For example, if Line3 has integer value 3 and Line1 has 1, a bet
        /// of 4 with 5 credits gives 12 at Line3; the count steps to Line1, the stake 4 fits, and
        /// the bet stays 4.
        /// </summary>
        private void RecalculateBets()
        {
            var currentLine = CurrentLineCount;
            var bet = BetPerLine;
            while ((int)currentLine * bet > Credits)
            {
                if (currentLine == LineCount.Line1)
                {
                    while ((int)currentLine * bet > Credits)
                    {
                        if (bet == 1)
                        {
                            break;
                        }

                        bet--;
                    }

                    break;
                }

                // These checks run from the smallest count upward. Each count's new value
                // therefore matches none of the later checks, so exactly one step down happens per
                // pass.
                if (currentLine == LineCount.Line3)
                {
                    currentLine = LineCount.Line1;
                }

                if (currentLine == LineCount.Line5)
                {
                    currentLine = LineCount.Line3;
                }

                if (currentLine == LineCount.Line7)
                {
                    currentLine = LineCount.Line5;
                }

                if (currentLine == LineCount.Line9)
                {
                    currentLine = LineCount.Line7;
                }
            }

            // The line count is assigned before BetPerLine because the BetPerLine setter checks
            // the stake against CurrentLineCount.
            this.CurrentLineCount = currentLine;
            BetPerLine = bet;
        }

        /// <summary>
        /// Called on worker threads: from the start button's new thread and from OpenCardAsync
        /// after a lost card round.
        /// </summary>
        private void GameStep()
        {
            switch (this.CurrentMode)
            {
                case GameMode.Wait:
                    if (this.MayBeStart())
                    {
                        // Switching to Revolve makes the bet, line and double handlers, which all
                        // require Wait, ignore clicks during the spin. A GameStep that runs in
                        // Revolve mode does nothing.
                        this.CurrentMode = GameMode.Revolve;

                        // The counter is bumped before this immediate, unpaused ChargeWin, which
                        // credits any win left from the previous spin. The previous spin's delayed
                        // payout then finds a different step and does nothing, so the win is paid
                        // once.
                        StepCounter++;
                        ChargeWin(StepCounter, false);

                        this.Baraban.NoShowLines = true;
                        this.Paid = 0;
                        // The stake is taken before the reels turn, so the balance shown during
                        // the spin already excludes it.
                        this.Credits -= this.Bet;

                        List<int> lines;
                        int win;
                        // The facade returns the reel combination for the chosen line count, plus
                        // the winning line indices and an unscaled win through the out parameters.
                        var combination = CombinationGeneratorFacade.GetCombination(
                            this.CurrentLineCount,
                            out lines,
                            out win);

                        this.Baraban.Revolve(combination);

                        if (win != 0)
                        {
                            // The facade's win is scaled by the per-line bet; for example, 5 at a
                            // per-line bet of 3 becomes 15.
                            win *= this.BetPerLine;

                            this.Win = win;
                            this.Baraban.PlayWin();
                            // Runs ChargeWin on a thread-pool thread. After WAIT_TIME it credits
                            // the win only if no new spin started and the double game was not
                            // entered meanwhile.
                            new Action<int, bool>(this.ChargeWin).BeginInvoke(StepCounter, true, null, null);
                            this.Baraban.ShowLine(lines);
                        }

                        // If the balance left after this spin cannot cover the same stake again,
                        // the line count and bet are lowered toward what it can cover.
                        if (!this.MayBeStart())
                        {
                            RecalculateBets();
                        }

                        // Returns to Wait while the win payout may still be pending, so the player
                        // can press double before it lands.
                        this.CurrentMode = GameMode.Wait;
                    }

                    break;
                case GameMode.Revolve:
                    break;
                // Reached when GameStep runs during the double game, from the start button or
                // after a lost card. While a card comparison is running nothing happens; otherwise
                // the game returns to the reels.
                case GameMode.DoubleGame:

                    if (!this.Cards.CardIsBusy)
                    {
                        this.CurrentMode = GameMode.Wait;
                        this.Cards.Desactivate();
                        this.Dispatcher.BeginInvoke(
                            new ThreadStart(
                                () =>
                                    {
                                        this.Baraban.Visibility = Visibility.Visible;
                                    }));

                        if (this.Win != 0)
                        {
                            // Mode is already Wait and the current step is passed, so any
                            // remaining win is credited at once, without the pause and without
                            // updating Paid.
                            ChargeWin(StepCounter, false);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Moves Win into Credits when there is something to pay and the call still belongs to the
        /// latest spin. Calls made in the double game leave the win in place so it can still be
        /// staked.
        /// </summary>
        private void ChargeWin(int step, bool withPause)
        {
            if (withPause)
            {
                Thread.Sleep(WAIT_TIME);
            }

            if (this.Win != 0 && step == StepCounter && CurrentMode != GameMode.DoubleGame)
            {
                this.Credits += this.Win;
                // Only the delayed payout after a spin shows the amount in the paid label.
                if (withPause)
                {
                    this.Paid = this.Win;
                }

                this.Win = 0;
            }
        }

        /// <summary>
        /// Runs the card comparison off the UI thread so its three-second pause does not block
        /// input.
        /// </summary>
        private void OpenCard()
        {
            new Action(this.OpenCardAsync).BeginInvoke(null, null);
        }

        /// <summary>
        /// Compares the chosen card with the computer's: equal keeps Win, a higher computer card
        /// clears it, and a higher player card doubles it, for example 20 to 40.
        /// </summary>
        private void OpenCardAsync()
        {
            // While the flag is set, GameStep in DoubleGame mode does nothing, so the start button
            // cannot end the round mid-comparison.
            Cards.CardIsBusy = true;
            if (Cards.ComputerCard == Cards.PlayerCard)
            {
            }
            else
            {
                if (Cards.ComputerCard > Cards.PlayerCard)
                {
                    this.Win = 0;
                }
                else
                {
                    this.Win = this.Win * 2;
                }
            }

            // The pause keeps both revealed cards visible before Activate(false) resets the cards.
            Thread.Sleep(TimeSpan.FromSeconds(3));
            Cards.Activate(false);
            Cards.CardIsBusy = false;
            // A loss leaves the double game on its own. A remaining win keeps the player in the
            // double game to pick again or press start to collect.
            if (this.Win == 0)
            {
                this.GameStep();
            }
        }

        /// <summary>
        /// Sets the global Game flag and runs GameStep on a new thread so the spin and its calls
        /// into Baraban do not run on the UI thread.
        /// </summary>
        private void btnStart_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GLobalSlotsSettings.Game = true;
            var thread = new Thread(this.GameStep);
            thread.Start();
        }

        /// <summary>
        /// Available only with a pending win in Wait mode. Entering DoubleGame makes the spin's
        /// delayed ChargeWin skip the payout, so the win stays at stake.
        /// </summary>
        private void btnDouble_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CurrentMode == GameMode.Wait && this.Win != 0)
            {
                this.CurrentMode = GameMode.DoubleGame;

                this.Baraban.Visibility = Visibility.Hidden;
                this.Baraban.NoShowLines = true;
                Cards.Activate();
            }
        }

        /// <summary>
        /// Steps by 1 up to 10, then by 10, for example 9, 10, 20, 30, 40, 50, then 60, which the
        /// setter wraps to 1. Any step the balance cannot cover also lands on 1.
        /// </summary>
        private void btnBet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CurrentMode == GameMode.Wait)
            {
                if (this.BetPerLine >= 10)
                {
                    this.BetPerLine = this.BetPerLine + 10;
                }
                else
                {
                    this.BetPerLine = this.BetPerLine + 1;
                }
                this.Baraban.PlayBet();
            }
        }

        private void btnExit_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (onExitButtonClick != null)
            {
                onExitButtonClick();
            }
        }

        /// <summary>
        /// In Wait, selects one line when the stake fits the balance. Unlike the other line
        /// buttons, it has no card pick in the double game.
        /// </summary>
        private void btnLine1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CurrentMode == GameMode.Wait && this.GameOnLineIsEnable(LineCount.Line1))
            {
                this.CurrentLineCount = LineCount.Line1;
                this.Baraban.PlayLine(1);
            }
        }

        private void btnLine3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CurrentMode == GameMode.Wait && this.GameOnLineIsEnable(LineCount.Line3))
            {
                this.CurrentLineCount = LineCount.Line3;
                this.Baraban.PlayLine(3);
            }

            // In the double game, the Line3, Line5, Line7 and Line9 buttons pick cards 2, 3, 4 and
            // 5. A pick happens only while Cards.IsGamed is false.
            if (this.CurrentMode == GameMode.DoubleGame && !Cards.IsGamed)
            {
                Cards.OpenCard(2);
                OpenCard();
            }
        }

        private void btnLine5_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CurrentMode == GameMode.Wait && this.GameOnLineIsEnable(LineCount.Line5))
            {
                this.CurrentLineCount = LineCount.Line5;
                this.Baraban.PlayLine(5);
            }

            if (this.CurrentMode == GameMode.DoubleGame && !Cards.IsGamed)
            {
                Cards.OpenCard(3);
                OpenCard();
            }
        }

        private void btnLine7_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CurrentMode == GameMode.Wait && this.GameOnLineIsEnable(LineCount.Line7))
            {
                this.CurrentLineCount = LineCount.Line7;
                this.Baraban.PlayLine(7);
            }

            if (this.CurrentMode == GameMode.DoubleGame && !Cards.IsGamed)
            {
                Cards.OpenCard(4);
                OpenCard();
            }
        }

        private void btnLine9_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.CurrentMode == GameMode.Wait && this.GameOnLineIsEnable(LineCount.Line9))
            {
                this.CurrentLineCount = LineCount.Line9;
                this.Baraban.PlayLine(9);
            }

            if (this.CurrentMode == GameMode.DoubleGame && !Cards.IsGamed)
            {
                Cards.OpenCard(5);
                OpenCard();
            }
        }

        /// <summary>
        /// Receives the index of the clicked card from Cards and follows the same pick path as the
        /// line buttons.
        /// </summary>
        private void Cards_onOpenCard(int obj)
        {
            if (this.CurrentMode == GameMode.DoubleGame && !Cards.IsGamed)
            {
                Cards.OpenCard(obj);
                OpenCard();
            }
        }

        /// <summary>
        /// Adds the argument to Credits unchanged; a negative amount lowers the balance, and the
        /// setter refreshes the credits label.
        /// </summary>
        public virtual void AddMoney(int rubles)
        {
            Credits += rubles;
        }
    }
}
