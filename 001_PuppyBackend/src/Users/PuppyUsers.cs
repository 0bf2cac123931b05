/*
 * Logs this device in to the backend and keeps the resulting user in the static Me property.
 * Authenticate dispatches on the credentials type, and SilentAuthenticate uses the device's unique
 * identifier as the login id. LoginToServer sends a "PuppyUsers"/"Login" Command through
 * DataManager. If the request fails, it builds a placeholder user named "PuppyError", which
 * SilentAuthenticate treats as a failed login.
 */
using PuppySharedData;
using System;
using UnityEngine;
using Polenter.Serialization;
using PuppyBackend.Util;
using PuppyBackend.Data;

namespace PuppyBackend.Users
{
    public class PuppyUsers : MonoBehaviour
    {
        public enum CredentialsType
        {
            Silent,
            Mail,
            Facebook,
            Twitter,
            Gamecenter
        }

        private DataManager _manager;
        private PuppyData _puppyData;

        /// <summary>
        /// Shared across all instances and assigned only after a successful silent login; a failed
        /// login leaves the previous value in place.
        /// </summary>
        public static PuppyUser Me { get; set; }

        void Awake()
        {
            _manager = gameObject.GetComponent<DataManager>();
            if (_manager == null)
            {
                _manager = gameObject.AddComponent<DataManager>();
            }

            if(gameObject.GetComponent<PuppyData>() == null)
            {
                _puppyData = gameObject.AddComponent<PuppyData>();
            }
        }

        /// <summary>
        /// Only Silent is handled; for any other type nothing is sent and the callback is never
        /// invoked.
        /// </summary>
        public void Authenticate(CredentialsType authenticationType, Action<bool> callback)
        {
            switch (authenticationType)
            {
                case CredentialsType.Silent:
                    SilentAuthenticate(callback);
                    break;
            }
        }

        public void SilentAuthenticate(Action<bool> callback)
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;

            LoginToServer(
                "SILENT",
                deviceId,
                userReceived =>
                {
                    // The error path of LoginToServer marks failure with this username rather than
                    // with a null user.
                    if (userReceived.Username != "PuppyError")
                    {
                        Me = userReceived;
                        callback(true);                        
                    }
                    else
                    {
                        callback(false);
                    }
                }
            );
        }

        private void LoginToServer(string typeAuthentication, string idAuthentication, Action<PuppyUser> onComplete)
        {
            PuppyUser user = null;
            var command = new Command();
            command.PuppyClass = "PuppyUsers";
            command.PuppyMethod = "Login";
            command.Parameters = new object[2];
            command.Parameters[0] = typeAuthentication;
            command.Parameters[1] = idAuthentication;

            var commandText = _manager.Serialize(command);

            _manager.GetResponseOnCallback(commandText, response =>
            {
                // If the reply is not a PuppyUser, the cast throws inside the success callback.
                // DataManager's coroutine catches that and calls the error callback, so onComplete
                // receives the placeholder user instead.
                user = ((PuppyUser)response);
                Debug.Log(user.ToString());
                onComplete(user);
            }, response =>
            {
                // A new placeholder is built on each failure and carries the real device id, so
                // the caller always gets a non-null user.
                user = new PuppyUser();
                user.Username = "PuppyError";
                user.DeviceId = SystemInfo.deviceUniqueIdentifier;
                user.Elo = 1000;
                user.CharacterSelected = "Kassandra,0,0,0,0,0,0";
                onComplete(user);
            });
        }
    }
}
