using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;

namespace GarbeRio.GameEngine
{
    /// <summary>
    /// Validates card plays against the local game state and raises board events. Only the
    /// constructor taking a Game sets the shared Instance; the other constructors never do.
    /// </summary>
    public class PlayController
    {
        #region Fields

        public Game game = null;
        static PlayController instance = null;

        //  ---  ---  ---  ---  ---  AI COPY PROTOTYPE  ---  ---  ---  ---  ---
        public bool AI_COPY = false;

        #endregion



        #region Constructors

        public PlayController(Game aGame)
        {
            this.game = aGame;
            instance = this;
        }


        //  ---  ---  ---  ---  ---  AI COPY PROTOTYPE  ---  ---  ---  ---  ---
        public PlayController(bool isAI)
        {
            AI_COPY = isAI;
        }
        #endregion



        #region Implementation Details

        /// <summary>
        /// Shares the same Game and copies the current event delegates. Delegates are immutable, so
        /// handlers added to or removed from the copy later don't reach the original, and the
        /// reverse.
        /// </summary>
        public PlayController(PlayController c)
        {
            game = c.game;

            FightStartingEvent = c.FightStartingEvent;
            FightOverEvent = c.FightOverEvent;
            PlayerDeployedCreatureToNodeEvent = c.PlayerDeployedCreatureToNodeEvent;
            PlayerForfeitEvent = c.PlayerForfeitEvent;
        }
        #endregion



        #region Events

        /// <summary>
        /// Each event starts with an empty handler so it can be raised without a null check, even
        /// with no subscribers.
        /// </summary>
        public event System.Action FightStartingEvent = () => { };
        public event System.Action FightOverEvent = () => { };
        public event System.Action<Player.PLAYER_ID, Node> PlayerDeployedCreatureToNodeEvent = (a, b) => { };
        public event System.Action<Player.PLAYER_ID> PlayerForfeitEvent = a => { };
        #endregion



        #region Properties

        public static PlayController Instance
        {
            get { return PlayController.instance; }
        }

        /* Returns the current local PlayController object copy. */
        public static PlayController LocalInstance
        {
            // Always builds a plain PlayController, so subclass overrides such as the server
            // messages in RemotePlayController don't run through the copy. Throws before the first
            // Game constructor or after Release.
            get
            {
                if (instance == null)
                    throw new System.InvalidOperationException("PlayController instance not created.");

                // Create a copy of the current instance and return it
                return new PlayController(PlayController.instance);
            }
        }
        #endregion



        #region Utilities

        public static bool InstanceExists() { return (instance != null); }
        /// <summary>
        /// After this, Instance returns null and LocalInstance throws until a controller is built
        /// with a Game again.
        /// </summary>
        public static void Release() { instance = null; }
        #endregion



        #region Main Interface

        /* 
         * Plays the given card, checking for whether it is a creature or spell.
         * 
         * Interface for the game logic. Represents the logic that should happen 
         * when a player plays a card. The function checks for play legality 
         * before proceeding, so it is safe to call whenever, even if the given 
         *  parameters are a bit wrong.
         *  
         *  PARAM: playerID - the id of the player that wishes to 
         *                    play a card.
         *  PARAM: card    - the card that the player is trying to play.
         *  PARAM: toNode  - node on which to play the card.
         *  
         *  RETURNS: True if card play was successful and false if something 
         *           went horribly wrong like the user trying to deploy a 
         *           a card on a mountain node.
         */
        public bool PlayCard(Player.PLAYER_ID playerID, Card card, Node toNode)
        {
            // Is it mine to play?
            if (card.Owner != playerID)
                return false;

            if (playerID != game.PlayerIDWithTurn)
                return false;

            // A creature with no host node is still in hand and gets deployed; one already on the
            // board gets moved.
            if (card is Creature)
            {
                Creature creatureCard = card as Creature;

                if (creatureCard.HostNode == null)
                    return DeployCreature(playerID, creatureCard, toNode);
                else
                    return MoveCreature(playerID, creatureCard, toNode);
            }
            else if (card is Spell)
            {
                // Spells go through ActivateAbility, which repeats the owner and turn checks.
                return ActivateAbility(playerID, card);
            }

            return true;
        }


        /* 
         * So far just checks for the legality of the deploy. Undoubtedly, 
         * needs updated. Handles all the changes on the part of the deployed cards and nodes.
         *  
         *  PARAM: playerID  - the ID of the player that's deploying the card.
         *  PARAM: critter  - the card that's being deployed.
         *  PARAM: node     - the node upon which the card is to be deployed.
         */
        public virtual bool DeployCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
        {
            if (critter.Owner != playerID)
                return false;
            if (playerID != game.PlayerIDWithTurn)
                return false;

            // Only an empty node accepts a deployment.
            if (toNode.Card == null)
            {
                if (!Customization.CanDeployToNode(playerID, toNode))
                    return false;

                // PlayerDeploysCreature runs twice, first with true and then with false. A refusal
                // from either stops the deploy before the hand or board changes.
                if (!(Customization.PlayerDeploysCreature(game, playerID, critter, true)))
                    return false;

                if (!Customization.PlayerDeploysCreature(game, playerID, critter, false))
                    return false;

                // Read before the creature is placed, so the exhaust check below sees the owner
                // from before this deploy.
                Node.NodeOwner initialOwner = Customization.NodeOwner(toNode);
                

                game.PlayerWithID(playerID).RemoveCardFromHand(critter);
                critter.HostNode = toNode;
                Customization.CreatureDeployedToNode(critter, toNode);

                critter.Trigger(GameConstants.Trigger.DEPLOYED);
                this.PlayerDeployedCreatureToNodeEvent(playerID, toNode);
                game.PreviousUnitDeployed = critter;
                // Player colossi deployment
                var otherPlayersDeployment = (playerID == Player.PLAYER_ID.P1 ? GameConstants.Trigger.P2_DEPLOY : GameConstants.Trigger.P1_DEPLOY);
                game.Grid.RelayTriggerToAllCards(otherPlayersDeployment);

                // The creature stays ready only on a permanent deployment location the deploying
                // player already owned. The casts compare NodeOwner and PLAYER_ID by number, so
                // the two enums must keep matching values.
                if (!Customization.IsPermanentDeploymentLocation(toNode) || ((int)initialOwner != (int)playerID))
                    Customization.ExhaustCreature(critter);
                return true;
            }
            return false;
        }


        /* * So far just checks for legality of the move. Undoubtedly needs updating.
         * Handles all the changes to the cards and the nodes during the move. 
         *  
         *  PARAM: playerID  - the ID of the player that's moving the card.
         *  PARAM: card     - the card that's being moved.
         *  PARAM: node     - the node to which the card is to be moved.
         */
        public virtual bool MoveCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
        {
            if (critter.Owner != playerID)
                return false;
            if (playerID != game.PlayerIDWithTurn)
                return false;

            // Checked before the occupant is looked at, so a refused node returns false without
            // starting a fight.
            if (!Customization.CanEnterNode(critter, toNode))
                return false;


            Creature defender = toNode.Card;

            if (defender != null)
            {
                // You cannot attack your own creature
                if (defender.Owner == playerID)
                    return false;

                // Fight is starting
                this.FightStartingEvent();
                critter.Trigger(GameConstants.Trigger.ATTACKS);
                defender.Trigger(GameConstants.Trigger.ATTACKED);


                // The defender is passed first and the attacker second.
                Customization.FIGHT_RESULT result = Customization.ResolveFight(defender, critter);
                // Both fighters are rechecked after the fight, before the result triggers run.
                critter.CheckData();
                defender.CheckData();

                switch (result)
                {
                    // Only this case breaks out of the switch, so the attacker goes on to take the
                    // node below.
                    case Customization.FIGHT_RESULT.ATTACKER_WINS:
                        critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                        critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
                        break;
                    // Nobody died. The attacker stays where it was and is marked as having
                    // attacked.
                    case Customization.FIGHT_RESULT.NOT_OVER:
                        critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
                        defender.Trigger(GameConstants.Trigger.FIGHT_OVER);
                        Customization.CreatureFinishedAttack(critter);
                        return true;
                    // The attacker never moves when the defender wins.
                    case Customization.FIGHT_RESULT.DEFENDER_WINS:
                        defender.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                        defender.Trigger(GameConstants.Trigger.FIGHT_OVER);
                        return true;
                    // Any other result gives both sides KILLED_ENEMY, and neither one moves.
                    default:
                        critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                        defender.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                        return true;
                }
            }

            // Done with combat.
            critter.CheckData();
            critter.HostNode = toNode;
            Customization.CreatureMovedToNode(game, critter, toNode);
            critter.Trigger(GameConstants.Trigger.MOVED);
            // Raised only when the creature actually moves, either onto an empty node or after
            // winning. Fights where the attacker stays put return earlier without raising it.
            this.FightOverEvent();

            return true;
        }


        /* Changes the turn from the player with the given ID.
         * 
         *  PARAM: playerID - id of the player ending turn.
         */
        public virtual bool EndTurn(Player.PLAYER_ID playerID)
        {
            // Only the player whose turn it is can end it.
            if (game.PlayerIDWithTurn != playerID)
                return false;

            game.ChangeTurn();
            return true;
        }


        /*
         * Game is won by the other player.
         * 
         *  PARAM: player - the player that decided to forfeit the game.
         */
        public virtual void Forfeit(Player.PLAYER_ID player)
        {
            // There is no turn check, so either player can forfeit at any time. The event runs
            // before GameOver, and the opponent of the forfeiting player wins.
            this.PlayerForfeitEvent(player);
            game.GameOver(Game.OpponentOfPlayerID(player), Game.VictoryType.FORFEIT);
        }


        /* 
         * Activates the ability in the given card, checking that the player 
         * playing the card is correct.
         * 
         * PARAM: playerID - id of the player wanting to activate the ability.
         * PARAM: card - the card with the desired player.
         */
        public virtual bool ActivateAbility(Player.PLAYER_ID playerID, Card card)
        {
            if (card.Owner != playerID)
                return false;
            if (playerID != game.PlayerIDWithTurn)
                return false;

            if (!Customization.CanActivateAbility(game, playerID, card))
                return false;

            // Short-circuits: if preparing fails, the ability is never activated.
            return (card.PrepareForAbilityActivation()) && card.Ability.Activate();
        }


        /* 
         * Activates the ability in the given card, using the given target nodes.
         * 
         * PARAM: playerID - id of the player wanting to activate the ability.
         * PARAM: card - the card with the desired player.
         * PARAM: target - target nodes for ability activation.
         */
        public virtual bool ActivateAbilityWithTargetNode(Player.PLAYER_ID playerID, Card card, Node target)
        {
            if (card.Owner != playerID)
                return false;
            if (playerID != game.PlayerIDWithTurn)
                return false;

            if (!Customization.CanActivateAbility(game, playerID, card))
                return false;

            if (!Customization.ValidateAbilityTarget(game, playerID, card, target))
                return false;

            // The single target is wrapped in a one-item list to fit the node ability's signature.
            // Creature targets below go in an ArrayList instead.
            List<Node> targets = new List<Node>();
            targets.Add(target);
            return (card.PrepareForAbilityActivation()) && card.Ability.ActivateNodeAbility(targets);
        }

        /* 
         * Activates the ability in the given card, using the given target creatures.
         * 
         * PARAM: playerID - id of the player wanting to activate the ability.
         * PARAM: card - the card with the desired player.
         * PARAM: target - target nodes for ability activation.
         */
        public virtual bool ActivateAbilityWithTargetCreature(Player.PLAYER_ID playerID, Card card, Creature target)
        {
            if (card.Owner != playerID)
                return false;
            if (playerID != game.PlayerIDWithTurn)
                return false;

            if (!Customization.CanActivateAbility(game, playerID, card))
                return false;

            if (!Customization.ValidateAbilityTarget(game, playerID, card, target))
                return false;

            System.Collections.ArrayList targets = new System.Collections.ArrayList();
            targets.Add(target);
            return (card.PrepareForAbilityActivation()) && card.Ability.ActivateCreatureAbility(targets);
        }


        /*
         * For those weird cards that make you draw more cards while playing. I guess on
         * the short short term there will be only one card like that (Massive Horde).
         * 
         * PARAM: playerID - the player to draw card.
         * PARAM: howMany - how many times to draw card.
         */
        public virtual bool DrawCards(Player.PLAYER_ID playerID, int howMany)
        {
            // A zero or negative howMany draws nothing. The result is always true.
            for (int i = 0; i < howMany; i++)
                game.PlayerWithID(playerID).MoveCardFromDeckToHand();

            return true;
        }

        public virtual bool DiscardCards(Player.PLAYER_ID playerID, int howMany)
        {
            game.PlayerWithID(playerID).DiscardFromHand(howMany);

            return true;
        }
        #endregion
    }
}
