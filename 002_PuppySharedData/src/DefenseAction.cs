/*
 * Records how much defense one player applied in a given turn, with a text summary.
 */
using System;

namespace PuppySharedData
{
    public class DefenseAction
    {
        public int DefenseActionId { get; set; }
        public int PlayerId { get; set; }
        public int TurnId { get; set; }
        public float DefenseAmount { get; set; }

        /// <summary>
        /// Prints TurnId before DefenseAmount and PlayerId. The leading newline keeps entries apart
        /// when Match.ToString joins them.
        /// </summary>
        public override String ToString()
        {
            return String.Format("\nDefenseId: {0}\n, TurnId: {1}\n, DefenseAmount: {2}\n, PlayerId: {3}\n",
                this.DefenseActionId, this.TurnId, this.DefenseAmount, this.PlayerId);
        }
    }
}
