/*
 * Holds one request's target, payload, callbacks and run state as public fields that HTTPService,
 * URLLoader and URLRequestExecutor fill in and read as the request moves through them.
 */
using System;
using System.Collections.Generic;

namespace Engine.Net {

    /// <summary>
    ///  Описывает запрос, отражает его состояние
    /// </summary>
    public class URLRequest {

        public int                         id;
        public string                      url;
        public HttpMethod                  method;
        public Dictionary<string, string>  headers;
        public int                         timestamp;
        public Dictionary<string, object>  data;
        public Action<object>              onComplete;
        public Action<string>              onError;
        /// <summary>
        /// URLLoader sets this when a send starts; HTTPService skips such requests when it chooses
        /// the next one.
        /// </summary>
        public bool                        inProgress;
        /// <summary>
        /// When true, HTTPService leaves data, headers and method as the caller set them.
        /// </summary>
        public bool                        isPreconfigured;
        /// <summary>
        /// Name of the property read from the finished WWW object to form the result.
        /// </summary>
        public string                      type = "text";
        public int                         requestAttempts = 1;
        public bool                        suppressResultLogging;
    }
}
