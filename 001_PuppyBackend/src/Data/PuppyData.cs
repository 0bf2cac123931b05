/*
 * Sends create, update and delete requests for an entity in a named collection to the backend,
 * each as a Command with class "PuppyData" and parameters holding the collection name and the
 * entity. The three public methods differ only in the operation name they pass to SendToServer.
 * SendToServer serializes the command through a DataManager on the same GameObject and forwards
 * the asynchronous reply to the caller's success or error callback.
 */
using System;
using UnityEngine;
using PuppySharedData;
using PuppyBackend.Util;

namespace PuppyBackend.Data
{
    public class PuppyData : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake only when this component adds the DataManager itself; otherwise it stays
        /// null until SendToServer assigns it.
        /// </summary>
        private DataManager _manager;

        void Awake()
        {
            if(gameObject.GetComponent<DataManager>() == null)
            {
                _manager = gameObject.AddComponent<DataManager>();
            }
        }
        
        /// <summary>
        /// Both callbacks are optional; the wrapping lambdas skip a null one, so a caller may
        /// ignore either outcome.
        /// </summary>
        public void CreateEntity(object entity, string collectionName, Action<object> onCompleteSuccess = null, Action<object> onCompleteError = null)
        {
            SendToServer(entity, "CreateEntity", collectionName, response =>
            {
                if (onCompleteSuccess != null) onCompleteSuccess(response);
            }, response =>
            {
                if (onCompleteError != null) onCompleteError(response);
            }
            );
        }

        public void UpdateEntity(object entity, string collectionName, Action<object> onCompleteSuccess = null, Action<object> onCompleteError = null)
        {
            SendToServer(entity, "UpdateEntity", collectionName, response =>
            {
                if (onCompleteSuccess != null) onCompleteSuccess(response);
            }, response =>
            {
                if (onCompleteError != null) onCompleteError(response);
            }
            );
        }

        /// <summary>
        /// Unlike create and update, these callbacks are invoked without a null check, so callers
        /// must pass both.
        /// </summary>
        public void DeleteEntity(object entity, string collectionName, Action<object> onCompleteSuccess, Action<object> onCompleteError)
        {
            SendToServer(entity, "DeleteEntity", collectionName, response =>
            {
                onCompleteSuccess(response);
            }, response =>
            {
                onCompleteError(response);
            });
        }

        private void SendToServer(object entity, string operationName, string collectionName, Action<object> onCompleteSuccess, Action<object> onCompleteError)
        {
            var command = new Command();
            command.PuppyClass = "PuppyData";
            command.PuppyMethod = operationName;
            // The parameter order is the same for every operation: collection name at index 0 and
            // entity at index 1.
            command.Parameters = new object[2];
            command.Parameters[0] = collectionName;
            command.Parameters[1] = entity;

            // Runs when Awake left _manager null, including when a DataManager was already present
            // on the GameObject; AddComponent then attaches another one.
            if (_manager == null)
            {
                _manager = gameObject.AddComponent<DataManager>();
            }
            var commandText = _manager.Serialize(command);

            _manager.GetResponseOnCallback(commandText,
                            response =>
                            {
                                onCompleteSuccess(response);
                            }, response =>
                            {
                                onCompleteError(response);
                            });
        }
    }
}
