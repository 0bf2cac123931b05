/*
 * Describes one platform user: login and logout, identity queries, avatar loading and rich
 * presence status.
 */
using System;

using UnityEngine;

namespace AltaDor.Platform
{
    public interface IUser
    {
        void Initialize(bool isMainUser);

        bool IsMainUser { get; }

        void Login();

        void Logout();

        bool UserIsLogged();

        string GetUserName();

        string GetUserId();

        /// <summary>
        /// The avatar texture is passed to the callback rather than returned.
        /// </summary>
        void LoadAvatar(System.Action<UnityEngine.Texture2D> onAvatarLoaded);

        void SetRichPresence(RichPresenceStrings richPresenceId);
    }
}
