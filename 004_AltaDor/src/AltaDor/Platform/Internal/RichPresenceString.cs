/*
 * Pairs an internal rich presence name with the identifier the platform uses for it, both stored
 * as given.
 */
using AltaDor.Platform;

namespace AltaDor.Platform.Internal
{
    public class RichPresenceString
    {
        public string name;
        public string platformRichPresenceId;

        public RichPresenceString(string name, string platformRichPresenceId)
        {
            this.name = name;
            this.platformRichPresenceId = platformRichPresenceId;
        }
    }
}
