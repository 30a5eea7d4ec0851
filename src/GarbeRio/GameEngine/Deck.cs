using System.Collections;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// An ordered pile of cards: Card objects in a hand or graveyard, CardInfo values in a deck.
    /// </summary>
    public class Deck
    {
        public ArrayList cards = new ArrayList();

        public struct CardInfo
        {
            public int CardID;
            public int CardClass;

            public CardInfo(int cardClass, int cardID)
            {
                CardClass = cardClass;
                CardID = cardID;
            }
        }
    }
}
