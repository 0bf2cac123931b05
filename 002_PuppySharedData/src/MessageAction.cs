/*
 * Carries one chat message sent by a player in a match and whether it was received.
 */
using System;

namespace PuppySharedData
{
    public class MessageAction
    {
        public int MessageActionId { get; set; }
        public int PlayerId { get; set; }
        public String Message { get; set; }
        public bool Received { get; set; }

        /// <summary>
        /// Starts with a newline so entries stay apart when Match.ToString joins them.
        /// </summary>
        public override String ToString()
        {
            return String.Format("\nMessageActionId: {0}\n, PlayerId: {1}\n, Message: {2}\n, Received: {3}\n",
                this.MessageActionId, this.PlayerId, this.Message, this.Received);
        }
    }
}
