namespace GarbeRio.GameEngine
{
    public static class GameConstants
    {
        public enum Trigger { DEPLOYED, P1_DEPLOY, P2_DEPLOY, ATTACKS, ATTACKED, KILLED_ENEMY, FIGHT_OVER, MOVED }

        public enum Faction { MYSTICS, COVENANT, ALCHEMISTS, UBERMEN }

        /// <summary>
        /// The faction's name in lower case, or with a capital first letter.
        /// </summary>
        public static string GetNameForFaction(Faction faction, bool capitalized)
        {
            string name = faction.ToString().ToLower();
            return capitalized ? char.ToUpper(name[0]) + name.Substring(1) : name;
        }
    }
}
