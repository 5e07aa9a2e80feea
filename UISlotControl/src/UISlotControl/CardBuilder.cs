/*
 * Builds cards whose suit and rank come from DynamicRunner.RunCode2 calls. It can also build a
 * player card steered to sit above or below a given computer card.
 */
using SLotControl.Algorithms;

namespace UISlotControl
{
    public class CardBuilder
    {
        public Card GetRandomCard()
        {
            // The suit is requested from the range 1 to 5 and the rank from 0 to 13. Card.Image
            // sends any suit outside 1 to 3 to the last folder.
            Card card = new Card()
                            {
                                CardType = (byte)DynamicRunner.RunCode2(1, 5),
                                Weight = (byte)DynamicRunner.RunCode2(0, 13)
                            };

            return card;
        }

        public Card GetRandomCard(Card computerCard, int stepCount)
        {
            int firstMaxValue = 2;

            // From step 2 on, the bound for the direction draw widens from 2 to 3, so the value 1
            // that selects a higher card is one of more possible results.
            if (stepCount >= 2)
            {
                firstMaxValue = 3;
            }

            bool cardShouldBeGreater = DynamicRunner.RunCode2(0, firstMaxValue) == 1;

            Card card = new Card()
            {
                CardType = (byte)DynamicRunner.RunCode2(1, 5),
                Weight = DynamicRunner.RunCode2(0, 13)
            };
            if (cardShouldBeGreater)
            {
                // Only the rank is redrawn, so the suit from the first draw is kept. Equal ranks
                // end the loop in both branches.
                while (card < computerCard)
                {
                    card.Weight = DynamicRunner.RunCode2(0, 13);
                }

            }
            else
            {
                while (card > computerCard)
                {
                    card.Weight = DynamicRunner.RunCode2(0, 13);
                }

                
            }
            return card;
        }
    }
}
