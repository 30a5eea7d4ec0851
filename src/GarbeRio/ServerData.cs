/*
 * Plain field holders that MessageCreator fills from server replies. The global using makes this
 * namespace visible in every file.
 */
global using GarbeRio.Extraordinaries.Server;
using System.Collections.Generic;

namespace GarbeRio.Extraordinaries.Server
{
    /// <summary>
    /// Data that the game's server sends and receives.
    /// </summary>
    public class CardData
    {
        public int id;
        public int cardClass;
    }

    public class DeckData
    {
        public int deckId;
        public int saveSlot;
        public int heroId;
        /// <summary>
        /// Starts as an empty list, so a new DeckData never has null cards.
        /// </summary>
        public List<CardData> cards = new List<CardData>();
    }

    public class CardCountData
    {
        public int cardClass;
        public int count;
    }

    public class LeaderboardPlayerData
    {
        public int rank;
        public string name;
        public double rating;
    }
}
