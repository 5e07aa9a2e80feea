/*
 * Implements a WPF card panel. Activation shows one face-up computer card beside four face-down
 * cards, and clicking a face-down card raises onOpenCard with its slot number. OpenCard, called
 * with a slot number, draws a player card relative to the computer card and shows it. A background
 * delegate then waits two seconds, draws cards for the remaining slots and shows them on the UI
 * thread. OpenedCards is recreated on each activation and keeps every card drawn in the round, so
 * no suit and rank pair is drawn twice.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using System.Media;

namespace UISlotControl
{
    /// <summary>
    /// Логика взаимодействия для CardsControl.xaml
    /// </summary>
    public partial class CardsControl : UserControl
    {
        /// <summary>
        /// Passed to CardBuilder as the step count. Only the parameterless Activate resets it, so
        /// calling Activate(true) directly keeps it counting across rounds.
        /// </summary>
        private int GameCount { get; set; }

        public Card ComputerCard { get; private set; }
        public Card PlayerCard { get; private set; }
        public bool IsGamed { get; private set; }

        public bool CardIsBusy { get; set; }

        public event Action<int> onOpenCard;

        private readonly string PATH = System.Environment.CurrentDirectory + @"\Rent\Loto\cards\";
        private readonly string PATHSOUNDS =System.Environment.CurrentDirectory + @"\Rent\Sounds\Loto\";

        private List<Card> OpenedCards { get; set; }

        public CardsControl()
        {
            InitializeComponent();

            // Slot types not checked here, such as Strawberry, keep the background they already
            // had.
            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Monkey)
            {
                Background = Brushes.Green;
            }
            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.LuckyHaunter)
            {
                Background = Brushes.Maroon;
            }
            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Toad)
            {
                Background = Brushes.Green;
            }
            if (GLobalSlotsSettings.SlotsType == SlotsTypeEnum.Resident)
            {
                Background = Brushes.Green;
            }
        }

        public void Activate()
        {
            GameCount = 0;

            Activate(true);
        }

        public void Activate(bool resetFlag)
        {
            // The work is queued on the UI thread, so the call returns at once from any thread.
            // ComputerCard and OpenedCards are set only when this callback runs.
            Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                IsGamed = false;

                Visibility = Visibility.Visible;

                // A failure loading the card backs is swallowed, so the computer card is still
                // drawn.
                try
                {
                    card2.Source = new BitmapImage(new Uri(PATH + @"back.png"));
                    card3.Source = new BitmapImage(new Uri(PATH + @"back.png"));
                    card4.Source = new BitmapImage(new Uri(PATH + @"back.png"));
                    card5.Source = new BitmapImage(new Uri(PATH + @"back.png"));
                }
                catch (Exception exc)
                {
                }

                try
                {
                    ComputerCard = new CardBuilder().GetRandomCard();
                    // A fresh list per round is what lets cards from an earlier round appear
                    // again.
                    OpenedCards = new List<Card>();

                    OpenedCards.Add(ComputerCard);

                    card1.Source = new BitmapImage(new Uri(ComputerCard.Image));
                    PlaySound("opencard.wav");
                }
                catch (Exception exc)
                {
                }
            }));
        }

        public void Desactivate()
        {
            Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// Sets image sources directly, so it must run on the UI thread. It also needs an Activate
        /// callback to have run first, since it reads ComputerCard and OpenedCards.
        /// </summary>
        public void OpenCard(int card)
        {
            GameCount++;

            IsGamed = true;

            // Redraws until the suit and rank pair differs from every card drawn so far this
            // round.
            do
            {
                PlayerCard = new CardBuilder().GetRandomCard(ComputerCard, GameCount);
            } while (!MayBeOpenThisCard(PlayerCard));

            // The card is recorded before OpenOthers starts, so the cards drawn there avoid it.
            OpenedCards.Add(PlayerCard);

            try
            {
                // A slot number outside 2 to 5 changes no image, but the card is still recorded
                // and OpenOthers still starts.
                if (card == 2)
                {
                    card2.Source = new BitmapImage(new Uri(PlayerCard.Image));
                }
                if (card == 3)
                {
                    card3.Source = new BitmapImage(new Uri(PlayerCard.Image));
                }
                if (card == 4)
                {
                    card4.Source = new BitmapImage(new Uri(PlayerCard.Image));
                }
                if (card == 5)
                {
                    card5.Source = new BitmapImage(new Uri(PlayerCard.Image));
                }
                Action<int> act = OpenOthers;

                // The delegate's BeginInvoke runs OpenOthers on a thread-pool thread and never
                // waits for it, so this method returns before the other cards are drawn.
                act.BeginInvoke(card, null, null);

                PlaySound("opencard.wav");
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Runs off the UI thread. After a two-second pause it draws one card for each of slots 2
        /// to 5, each distinct from all recorded cards. It then queues the image updates to the UI
        /// thread, skipping the slot the player opened. The card drawn for that skipped slot is
        /// still added to OpenedCards. These cards come from the plain draw, so they are not
        /// steered relative to the computer card.
        /// </summary>
        private void OpenOthers(int alreadyOpenedCard)
        {
            Thread.Sleep(2000);

            try
            {
                Card opencard2;
                do
                {
                    opencard2 = new CardBuilder().GetRandomCard();
                }
                while (!MayBeOpenThisCard(opencard2));
                OpenedCards.Add(opencard2);

                Card opencard3;
                do
                {
                    opencard3 = new CardBuilder().GetRandomCard();
                }
                while (!MayBeOpenThisCard(opencard3));
                OpenedCards.Add(opencard3);

                Card opencard4;
                do
                {
                    opencard4 = new CardBuilder().GetRandomCard();
                }
                while (!MayBeOpenThisCard(opencard4));
                OpenedCards.Add(opencard4);

                Card opencard5;
                do
                {
                    opencard5 = new CardBuilder().GetRandomCard();
                }
                while (!MayBeOpenThisCard(opencard5));
                OpenedCards.Add(opencard5);

                Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    if (alreadyOpenedCard != 2)
                    {
                        card2.Source = new BitmapImage(new Uri(opencard2.Image));
                    }

                    if (alreadyOpenedCard != 3)
                    {
                        card3.Source = new BitmapImage(new Uri(opencard3.Image));
                    }

                    if (alreadyOpenedCard != 4)
                    {
                        card4.Source = new BitmapImage(new Uri(opencard4.Image));
                    }

                    if (alreadyOpenedCard != 5)
                    {
                        card5.Source = new BitmapImage(new Uri(opencard5.Image));
                    }
                }));

                // Plays as soon as the updates are queued, not after they appear.
                PlaySound("opencard.wav");
            }
            catch (Exception exc)
            {
            }
        }

        public void PlayWinSound()
        {
            PlaySound("openuser.wav");
        }

        /// <summary>
        /// Matches on suit and rank together, unlike Card's == operator, which looks at rank only.
        /// A null or empty list accepts any card.
        /// </summary>
        private bool MayBeOpenThisCard(Card card)
        {
            if (OpenedCards == null || OpenedCards.Count == 0)
            {
                return true;
            }

            foreach (var c in OpenedCards)
            {
                if (c.CardType == card.CardType && c.Weight == card.Weight)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new player on each call. Any load or playback exception is ignored, so a
        /// missing sound file never stops the game.
        /// </summary>
        private void PlaySound(string name)
        {
            try
            {
                SoundPlayer snd = new SoundPlayer();
                snd.SoundLocation = PATHSOUNDS + name;
                snd.Play();
            }
            catch
            { }
        }

        /// <summary>
        /// Each face-down card handler only reports its slot number, and nothing happens when no
        /// handler is attached.
        /// </summary>
        private void card2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (onOpenCard != null)
            {
                onOpenCard(2);
            }
        }

        private void card3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (onOpenCard != null)
            {
                onOpenCard(3);
            }
        }

        private void card4_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (onOpenCard != null)
            {
                onOpenCard(4);
            }
        }

        private void card5_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (onOpenCard != null)
            {
                onOpenCard(5);
            }
        }
    }
}
