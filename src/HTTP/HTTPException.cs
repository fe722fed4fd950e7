using System;

using UnityEngine;
using LitJson;
using Ionic.Zlib;

namespace HTTP
{
    /// <summary>
    /// Exception that carries only a message string.
    /// </summary>
    public class HTTPException : Exception
    {
        /// <summary>
        /// Constructor with the exception message.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public HTTPException(string message) : base(message)
        {
            
        }
    }
}
