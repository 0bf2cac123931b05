/*
 * Serializes objects to XML with SharpSerializer, posts them as a form field to the backend from a
 * coroutine, and turns the reply back into an object passed to a success or error callback.
 * Callers use Serialize first and then GetResponseOnCallback with the resulting text. The request
 * runs as a coroutine on this MonoBehaviour, so its GameObject must stay active until the reply
 * arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Net.Sockets;
using Polenter.Serialization;
using System.IO;

namespace PuppyBackend.Util
{
    public class DataManager : MonoBehaviour
    {
        private SharpSerializer _serializer;

        void Awake()
        {
            // The false argument selects XML rather than binary output, matching the check for a
            // leading "<" in replies.
            _serializer = new SharpSerializer(false);
        }

        public string Serialize(object obj)
        {
            var stream = new MemoryStream();

            if (_serializer == null)
            {
                _serializer = new SharpSerializer();
            }

            _serializer.Serialize(obj, stream);
            // Rewinds the stream after writing so the reader starts at the first byte instead of
            // returning an empty string.
            stream.Position = 0;

            return new StreamReader(stream).ReadToEnd();
        }

        /// <summary>
        /// Obtiene la respuesta del servidor y la setialisa a objeto para uso nuestro
        /// </summary>
        /// <param name="data">Serializacion en string de puppyCommand</param>
        /// <param name="onCompleteSuccess">Accion a realizar en caso de comunicaion exitosa</param>
        /// <param name="onCompleteError">Accion a realizar en caso de error</param>
        public void GetResponseOnCallback(string data, Action<object> onCompleteSuccess = null, Action<object> onCompleteError = null)
        {
            // Wraps both callbacks so null ones are skipped; the request runs asynchronously and
            // this method returns immediately.
            StartCoroutine(this.ResponseCoroutine(data, dt => { if (onCompleteSuccess != null) onCompleteSuccess(dt); }, dt => { if (onCompleteError != null) onCompleteError(dt); }));
        }

        private IEnumerator ResponseCoroutine(string data, Action<object> onCompleteSuccess, Action<object> onCompleteError)
        {
            string serverResponse = "";

            WWWForm wwwForm = new WWWForm();
            // The whole serialized command travels in a single form field named "ActionSize".
            wwwForm.AddField("ActionSize",data);
            WWW www;

            www = new WWW("http://backend.example/", wwwForm);

            do
            {
                yield return www;
            }
            while (!www.isDone);

            try
            {
                // Undoes HTML entity escaping before parsing, so for example "&lt;Command&gt;"
                // becomes "<Command>", then trims whitespace so the leading-character check below
                // sees the first tag.
                serverResponse = www.text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Trim();
                MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(serverResponse));
                stream.Position = 0;

                object result = null;
                if(!serverResponse.StartsWith("<"))
                {
                    Debug.LogError("Repsonse is not an XML");
                    onCompleteError("fail");
                }
                else
                {
                    result = _serializer.Deserialize(stream);
                    if(www.text != "fail")
                    {
                        onCompleteSuccess(result);
                    }
                    else
                    {
                        onCompleteError("fail");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while unescaping, deserializing or running the success callback
                // itself is reported to the error callback as the string "fail".
                Debug.Log("Server connection exception " + ex.Message);
                onCompleteError("fail");
            }
        }
    }
}
