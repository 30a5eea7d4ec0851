namespace GarbeRio.GameEngine
{
    /// <summary>
    /// A creature's stats, or a change to them where null means no change.
    /// </summary>
    public class CreatureStats
    {
        public int? strength;
        public int? stamina;
        public int? damageTaken;
    }

    /// <summary>
    /// A player's stats, or a change to them where null means no change.
    /// </summary>
    public class PlayerStats
    {
        public int? resources;
        public int? domination;
    }

    public class CreatureEffect
    {
        public enum TYPE { ADDITIVE }

        public bool okIfInStronghold = false;
        public CreatureStats effect;
        public TYPE type = TYPE.ADDITIVE;
    }

    public class PlayerEffect
    {
        public PlayerStats effect = new PlayerStats();
    }
}
