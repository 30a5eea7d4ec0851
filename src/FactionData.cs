using UnityEngine;
using GarbeRio.GameEngine;

/// <summary>
/// Provides a faction data model.
/// </summary>
public class FactionData
{
    /// <summary>
    /// The id of the hero.
    /// </summary>
    private int heroId;

    /// <summary>
    /// The name of the hero.
    /// </summary>
    private string name;

    /// <summary>
    /// The description of the hero.
    /// </summary>
    private string description;

    /// <summary>
    /// The position of the hero in the parent.
    /// </summary>
    private Vector3 position;

    /// <summary>
    /// The faction of the hero.
    /// </summary>
    private GameConstants.Faction faction;

    /// <summary>
    /// Initializes a new instance of the <see cref="FactionData"/> class.
    /// </summary>
    public FactionData()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FactionData"/> class.
    /// </summary>
    /// <param name="heroId">The id of the hero.</param>
    /// <param name="name">The name of the hero.</param>
    /// <param name="description">The description of the hero.</param>
    /// <param name="faction">The faction of the hero.</param>
    public FactionData(int heroId, string name, string description, GameConstants.Faction faction)
    {
        // Position is not a constructor parameter, so it keeps its default of zero until set
        // through the property.
        this.heroId = heroId;
        this.name = name;
        this.description = description;
        this.faction = faction;
    }

    /// <summary>
    /// Gets or sets the id of the hero.
    /// </summary>
    /// <value>
    /// The id of the hero.
    /// </value>
    public int HeroId
    {
        // Plain accessors with no validation; any id is accepted.
        get
        {
            return this.heroId;
        }

        set
        {
            this.heroId = value;
        }
    }

    /// <summary>
    /// Gets or sets the name of the hero.
    /// </summary>
    /// <value>
    /// The name of the hero.
    /// </value>
    public string Name
    {
        // Null is stored as given; callers that display the name must allow for it.
        get
        {
            return this.name;
        }

        set
        {
            this.name = value;
        }
    }

    /// <summary>
    /// Gets or sets the description of the hero.
    /// </summary>
    /// <value>
    /// The description of the hero.
    /// </value>
    public string Description
    {
        // Null is stored as given, as for the name.
        get
        {
            return this.description;
        }

        set
        {
            this.description = value;
        }
    }

    /// <summary>
    /// Gets or sets the position of the hero in the parent.
    /// </summary>
    /// <value>
    /// The position of the hero in the parent.
    /// </value>
    public Vector3 Position
    {
        // Vector3 is a struct, so the getter hands back a copy; changing a component of the
        // returned value does not change the stored position.
        get
        {
            return this.position;
        }

        set
        {
            this.position = value;
        }
    }

    /// <summary>
    /// Gets or sets the faction of the hero.
    /// </summary>
    /// <value>
    /// The faction of the hero.
    /// </value>
    public GameConstants.Faction Faction
    {
        // The faction has no checks; any enum value, including an undefined cast, is kept.
        get
        {
            return this.faction;
        }

        set
        {
            this.faction = value;
        }
    }
}
