using System;
using UnityEngine;

namespace Steamworks {
    public static class CallbackDispatcher
    {
        // Called when an exception is thrown from native code
        public static void ExceptionHandler(Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }
}
