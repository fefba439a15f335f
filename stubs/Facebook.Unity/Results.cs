// Stand-in for the Facebook SDK for Unity: result interfaces of login and graph calls, and HttpMethod.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {

    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod {
        GET
    }

    public interface IResult {
        /// <summary>Null or empty on success.</summary>
        string Error { get; }
    }

    public interface ILoginResult : IResult {
        /// <summary>Null when the login failed.</summary>
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult {
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult {
        public string Error { get; set; }
        public AccessToken AccessToken { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }
}
