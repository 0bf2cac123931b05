/*
 * Holds one player's turn action in a match: who acted, with which character and animations, the
 * damage, shield and life values it carries, the turn time and timeout warnings. Its text summary
 * feeds the match report.
 */
using System;
using System.Collections.Generic;

namespace PuppySharedData
{
    public class Action
    {

        public int ActionId { get;set; }

        public int ActionType { get; set; }
        public int PlayerId { get; set; }
        public Object Character { get; set; }
        public IList<string> Animations { get; set; }
        public IList<Object> GemsActivated { get; set; }

        //Cada una de las diferentes opciones que un personaje puede causar
        public float DamagePrimary 		{ get; set; }
        public float DamageSecondary 	{ get; set; }
        public float DamageSpecial 		{ get; set; }
        public float Shield 			{ get; set; }
        public float Life 				{ get; set; }


        public float TurnTime 			{ get; set; }

        public int TimeoutWarnings 		{ get; set; }

        /// <summary>
        /// Only the id, character, player and type appear; damage, shield, life and timing are left
        /// out. Character prints through its own ToString.
        /// </summary>
        public override String ToString()
        {
            return String.Format("ActionId: {0}\n, Character: {1}\n, PlayerId: {2}\n, ActionType: {3} ",
                this.ActionId,this.Character, this.PlayerId, this.ActionType);
        }
    }
}
