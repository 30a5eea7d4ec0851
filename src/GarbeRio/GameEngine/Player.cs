using System.Collections;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// A player's hand, deck, graveyard and stats. The top of the deck is its first entry.
    /// </summary>
    public class Player
    {
        public enum PLAYER_ID { P1, P2 }

        public PLAYER_ID PlayerID;
        /// <summary>
        /// The hand holds Card objects, the deck holds Deck.CardInfo values and the graveyard Cards.
        /// </summary>
        public Deck HandCards = new Deck();
        public Deck deck = new Deck();
        public Deck graveyard = new Deck();
        public Game game;
        PlayerStats stats = new PlayerStats { resources = 0, domination = 0 };

        public Player(PLAYER_ID id, IEnumerable<Deck.CardInfo> cards)
        {
            PlayerID = id;
            foreach (Deck.CardInfo info in cards)
                deck.cards.Add(info);
        }

        public int DeckSize
        {
            get { return deck.cards.Count; }
        }

        public PlayerStats GetPlayerStats()
        {
            return stats;
        }

        /// <summary>
        /// Adds each set field of the effect to the player's stats. The flag is kept for the
        /// callers' signature; no trigger reacts to player effects.
        /// </summary>
        public void ApplyPlayerEffect(PlayerEffect effect, Card card, bool notify = true)
        {
            stats.resources += effect.effect.resources ?? 0;
            stats.domination += effect.effect.domination ?? 0;
        }

        public void RemoveCardFromHand(Card card)
        {
            HandCards.cards.Remove(card);
        }

        /// <summary>
        /// The top card of the deck becomes a Card of this player in the hand. An empty deck draws nothing.
        /// </summary>
        public void MoveCardFromDeckToHand()
        {
            if (DeckSize == 0)
                return;

            Deck.CardInfo info = (Deck.CardInfo)deck.cards[0];
            deck.cards.RemoveAt(0);
            Card card = CardManager.GetCopyOfCard(info.CardClass);
            card.CardID = info.CardID;
            card.Owner = PlayerID;
            card.Game = game;
            if (card is Creature)
                (card as Creature).OriginalOwner = PlayerID;
            HandCards.cards.Add(card);
        }

        /// <summary>
        /// The last cards taken into the hand go to the graveyard first.
        /// </summary>
        public void DiscardFromHand(int howMany)
        {
            for (int i = 0; i < howMany && HandCards.cards.Count > 0; i++)
            {
                Card card = (Card)HandCards.cards[HandCards.cards.Count - 1];
                RemoveCardFromHand(card);
                AddToGraveyard(card);
            }
        }

        public void AddCardToDeck(Deck.CardInfo info)
        {
            deck.cards.Insert(0, info);
        }

        /// <summary>
        /// The cards go on top in the given order, so the next draws take them first to last.
        /// </summary>
        public void AddCardsToDeck(ArrayList infos)
        {
            deck.cards.InsertRange(0, infos);
        }

        public void AddToGraveyard(Card card)
        {
            graveyard.cards.Add(card);
        }
    }
}
