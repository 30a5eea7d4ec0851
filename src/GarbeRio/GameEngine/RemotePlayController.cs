/*
 * A client-side play controller: it applies each action locally through the base PlayController
 * checks and then reports it to the server. Every request passes ServerRejectedOperation as its
 * callback, and that callback throws on any non-null reply, so a server refusal after the local
 * change counts as a desynchronization. Draws and discards for the local player are not applied
 * locally. Instead they set shouldUpdateCards, and a later UpdateCards call fetches the real hand
 * from the server and reconciles it. Grid positions are sent as the key and value of the pair that
 * GetIndexFromReference returns.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.Extraordinaries.Server;

namespace GarbeRio.GameEngine
{
    /**
     * This class is used by a client computer to send 
     * commands to the server.
     */
    public class RemotePlayController : PlayController
    {
        /// <summary>
        /// Set when a local draw or discard is deferred; UpdateCards clears it as soon as the hand
        /// request has been sent.
        /// </summary>
        private bool shouldUpdateCards = false;



        // remote pc
        public RemotePlayController(Game game) : base(game) { }

        public override bool DeployCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
        {
            // The message is sent only after the base call succeeds, so a deploy rejected locally
            // never reaches the server.
            bool validMove = base.DeployCreature(playerID, critter, toNode);
            if (!validMove) return false;

            var indexOfLocationInTheGrid = toNode.Grid.GetIndexFromReference(toNode);

            MessageCreator._DeployCreature(
                ServerRejectedOperation,
                critter.CardID,
                critter.CardClass,
                indexOfLocationInTheGrid.Key,
                indexOfLocationInTheGrid.Value
            );
            return true;
        }

        public override bool MoveCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
        {
            bool validMove = base.MoveCreature(playerID, critter, toNode);
            if (!validMove) return false;

            var indexOfLocationInTheGrid = toNode.Grid.GetIndexFromReference(toNode);

            MessageCreator._MoveCreature(
                ServerRejectedOperation,
                critter.CardID,
                indexOfLocationInTheGrid.Key,
                indexOfLocationInTheGrid.Value
            );
            return true;
        }

        public override bool EndTurn(Player.PLAYER_ID playerID)
        {
            bool validMove = base.EndTurn(playerID);
            if (!validMove) return false;
            MessageCreator._EndTurn(ServerRejectedOperation);
            MessageCreator._StartPoll();
            return true;
        }

        public override void Forfeit(Player.PLAYER_ID player)
        {
            // Forfeit has no validity result: the local game ends first and the message is then
            // sent unconditionally.
            base.Forfeit(player);
            MessageCreator._Forfeit(ServerRejectedOperation);
        }

        public override bool ActivateAbility(Player.PLAYER_ID player, Card card)
        {
            // The sacrifice id is read before the base call runs the ability, so the value sent is
            // the one chosen beforehand, and 0 means none; both targeted variants below do the
            // same.
            int chosenSacrifice = 0;
            if (card.Ability.chosenSacrifice != null)
                chosenSacrifice = card.Ability.chosenSacrifice.CardID;

            bool validAction = base.ActivateAbility(player, card);
            if (!validAction) return false;

            MessageCreator._ActivateAbility(
                ServerRejectedOperation,
                card.CardID,
                card.CardClass,
                chosenSacrifice
            );

            return true;
        }

        public override bool ActivateAbilityWithTargetNode(Player.PLAYER_ID playerID, Card card, Node target)
        {
            int chosenSacrifice = 0;
            if (card.Ability.chosenSacrifice != null)
                chosenSacrifice = card.Ability.chosenSacrifice.CardID;

            bool validAction = base.ActivateAbilityWithTargetNode(playerID, card, target);
            if (!validAction) return false;

            var indexOfLocationInTheGrid = target.Grid.GetIndexFromReference(target);
            MessageCreator._ActivateAbilityTargetNode(
                ServerRejectedOperation,
                card.CardID,
                card.CardClass,
                indexOfLocationInTheGrid.Key,
                indexOfLocationInTheGrid.Value,
                chosenSacrifice
            );

            return true;
        }

        public override bool ActivateAbilityWithTargetCreature(Player.PLAYER_ID playerID, Card card, Creature target)
        {
            int chosenSacrifice = 0;
            if (card.Ability.chosenSacrifice != null)
                chosenSacrifice = card.Ability.chosenSacrifice.CardID;

            bool validAction = base.ActivateAbilityWithTargetCreature(playerID, card, target);
            if (!validAction) return false;

            MessageCreator._ActivateAbilityTargetCreature(
                ServerRejectedOperation,
                card.CardID,
                card.CardClass,
                target.CardID,
                chosenSacrifice
            );
            return true;
        }

        public override bool DrawCards(Player.PLAYER_ID playerID, int howMany)
        {
            Player player = game.PlayerWithID(playerID);
            // An empty deck skips the draw for either player and still reports success.
            if (player.DeckSize < 1)
                return true;

            // The opponent's draw is mirrored locally; the local player's draw waits for the
            // server's copy of the hand.
            if (playerID != game.LocalPlayerID)
            {
                base.DrawCards(playerID, howMany);
                return true;
            }

            shouldUpdateCards = true;
            return true;
        }

        public override bool DiscardCards(Player.PLAYER_ID playerID, int howMany)
        {
            // As with draws, only the opponent's discard is applied locally.
            if (playerID != game.LocalPlayerID)
            {
                base.DiscardCards(playerID, howMany);
                return true;
            }

            shouldUpdateCards = true;
            return true;
        }

        public void UpdateCards()
        {
            if (shouldUpdateCards)
            {
                MessageCreator._CurrentHand(ReceivedCardsFromServer);
                // The flag is cleared when the request is sent, not when the reply arrives, so
                // several deferred draws before one UpdateCards call produce a single request.
                shouldUpdateCards = false;
            }
        }

        private void ReceivedCardsFromServer(string error, CardData[] receivedCardData)
        {
            if (error != null)
                throw new System.Exception("Error receiving cards from server.");

            Player clientPlayer = game.LocalPlayer;
            // Matching runs on a copy, so the real hand changes only through the player's methods.
            System.Collections.ArrayList oldHand = clientPlayer.HandCards.cards.Clone() as System.Collections.ArrayList;
            System.Collections.ArrayList newHand = new System.Collections.ArrayList();

            foreach (var cardFromServer in receivedCardData)
            {
                bool cardAlreadyInHand = false;

                foreach (Card cardInMyHand in oldHand)
                {
                    if (cardFromServer.id == cardInMyHand.CardID)
                    {
                        cardAlreadyInHand = true;
                        // Removing the match lets each held card answer only one server card, and
                        // the break leaves the loop before the modified ArrayList is enumerated
                        // again, which would throw.
                        oldHand.Remove(cardInMyHand);
                        break;
                    }
                }

                if (cardAlreadyInHand) continue;

                // CardInfo can be filled field by field without new because it is a struct.
                Deck.CardInfo cardInfo;
                cardInfo.CardID = cardFromServer.id;
                cardInfo.CardClass = cardFromServer.cardClass;
                newHand.Add(cardInfo);
            }

            // Held cards that the server no longer lists are moved to the graveyard: with hand 3,
            // 7, 9 and server hand 3, 9, 12, card 7 goes to the graveyard and 12 is added to the
            // deck.
            foreach (Card cardLeftInMyHand in oldHand)
            {
                clientPlayer.RemoveCardFromHand(cardLeftInMyHand);
                clientPlayer.AddToGraveyard(cardLeftInMyHand);
            }

            clientPlayer.AddCardsToDeck(newHand);

            // Calls the base draw directly, because for the local player this class's override
            // would only set the flag again.
            base.DrawCards(clientPlayer.PlayerID, newHand.Count);
        }

        public void ServerRejectedOperation(string message)
        {
            // A null message means the server accepted the operation.
            if (message != null)
                throw new System.InvalidOperationException("Client and server desynchronized: " + message);
        }
    }
}
