/*
 * Sends script requests to the backend through a DataManager on the same GameObject. LoadScripts
 * asks the backend to compile all scripts, and RunScript runs one script by name, passing the
 * reply to optional callbacks.
 */
using System;
using UnityEngine;
using PuppyBackend.Util;
using PuppySharedData;

namespace PuppyBackend.Util
{
    public class ScriptManager : MonoBehaviour
    {
        private DataManager _manager;

        void Awake()
        {
            if(gameObject.GetComponent<DataManager>() == null)
            {
                _manager = gameObject.AddComponent<DataManager>();
            }
            else
            {
                _manager = gameObject.GetComponent<DataManager>();
            }
        }

        public void LoadScripts(object[] parameters)
        {
            var command = new Command();
            command.PuppyClass = "ScriptLoader";
            command.PuppyMethod = "CompileAllScripts";
            // The caller's array becomes the command's parameter list unchanged; with null
            // callbacks the reply is discarded.
            command.Parameters = parameters;

            var commandText = _manager.Serialize(command);
            _manager.GetResponseOnCallback(commandText, null, null);
        }

        public void RunScript(string scriptName, object[] parameters, Action<object> onCompleteSuccess = null, Action<object> onCompleteError = null)
        {
            var command = new Command();
            command.PuppyClass = "PuppyScripts";
            command.PuppyMethod = "Run";
            command.Parameters = new object[2];
            command.Parameters[0] = scriptName;
            // Here the caller's parameters are nested as one array at index 1, after the script
            // name at index 0.
            command.Parameters[1] = parameters;

            var commandText = _manager.Serialize(command);
            _manager.GetResponseOnCallback(commandText, onCompleteSuccess, onCompleteError);
        }
    }
}
