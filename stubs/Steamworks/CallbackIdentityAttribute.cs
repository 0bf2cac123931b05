// Stand-in for Steamworks.NET's CallbackIdentityAttribute (the Steam SDK is not available here).
using System;

namespace Steamworks
{
    /// <summary>Marks a callback struct with its Steam callback number.</summary>
    [AttributeUsage(AttributeTargets.Struct)]
    public sealed class CallbackIdentityAttribute : Attribute
    {
        public int Identity;

        public CallbackIdentityAttribute(int callbackNum)
        {
            Identity = callbackNum;
        }
    }
}
