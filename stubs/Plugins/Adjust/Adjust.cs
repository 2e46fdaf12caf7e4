// Stands in for the Adjust SDK (com.adjust.sdk): keeps its settings and the events it is asked to track, sends nothing.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }

    public class AdjustEvent
    {
        public string eventToken { get; private set; }
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
    }

    public class Adjust : MonoBehaviour
    {
        public string appToken;
        public AdjustEnvironment environment = AdjustEnvironment.Sandbox;
        public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

        static Adjust _instance;

        public static Adjust instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<Adjust>();
                if (_instance == null)
                {
                    var go = new GameObject("Adjust");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Adjust>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Only appends to trackedEvents and never clears it; the Adjust SDK sends the event
        /// instead.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent) { trackedEvents.Add(adjustEvent); }
    }
}
