/*
 * Carries a room's minimum and maximum player counts and a game mode value, which
 * Platform.QuickMatch passes to the multiplayer service with the exclusive bit mask.
 */
using UnityEngine;
using AltaDor.Platform;

namespace AltaDor.Platform
{
    public struct MultiplayerRoomProperties
    {
        public uint MinPlayers;
        public uint MaxPlayers;
        public uint GameMode; // use ExclusiveBitMask to set distinct game modes

        public MultiplayerRoomProperties(uint minPlayers, uint maxPlayers, uint gameMode)
        {
            MinPlayers = minPlayers;
            MaxPlayers = maxPlayers;
            GameMode = gameMode;
        }
    }
}
