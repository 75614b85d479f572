// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in and share service that is not
// rebuilt here: Init initialises and calls back, the login answers a logged-in result for a local
// user, API prints the call with the form's fields and their sizes and answers success, LogOut logs out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IGraphResult : IResult { }

    internal class Result : IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Engine.Print("Facebook: initialised");
            onInitComplete?.Invoke();
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<IResult> callback)
        {
            IsLoggedIn = true;
            string perms = string.Join(",", permissions);
            Engine.Print("Facebook: logged in with " + perms);
            callback?.Invoke(new Result { RawResult = "{\"user_id\":\"local\",\"permissions\":\"" + perms + "\"}" });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            string fields = string.Join(", ", formData.fields.Select(f => f.Key + " (" + f.Value.Length + " bytes)"));
            Engine.Print("Facebook: " + method + " " + query + " [" + fields + "]");
            callback?.Invoke(new Result { RawResult = "{\"id\":\"" + query.GetHashCode() + "\"}" });
        }

        public static void LogOut()
        {
            if (IsLoggedIn) Engine.Print("Facebook: logged out");
            IsLoggedIn = false;
        }
    }
}
