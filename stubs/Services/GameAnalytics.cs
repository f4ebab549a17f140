// Stand-in for the GameAnalytics SDK (the service can't be had here, as on a machine with no network): events are queued in memory and never sent.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GA
{
  public static class API
  {
    public static class Design
    {
      public static void NewEvent(string eventName, float? eventValue)
      {
        GA_Queue.Add(eventName, eventValue);
      }
    }
  }

  public static class SettingsGA
  {
    public static string Build = string.Empty;
    public static bool AllowRoaming;
  }
}

public static class GA_Queue
{
  // The events waiting to be sent: name and value, in order. Nothing is ever sent from here.
  public static readonly List<KeyValuePair<string, float?>> Queued = new List<KeyValuePair<string, float?>>();

  internal static void Add(string eventName, float? eventValue)
  {
    Queued.Add(new KeyValuePair<string, float?>(eventName, eventValue));
  }

  // With no network there is no sending to pause or resume.
  public static void PauseQueue()
  {
  }

  public static void ResumeQueue()
  {
  }

  // With no network the queue stays as it is.
  public static void ForceSubmit()
  {
  }
}

public static class GA_SpecialEvents
{
  // Queues the frame rate of the frames run so far.
  public static void SubmitAverageFPS()
  {
    float fps = Time.realtimeSinceStartup > 0f ? Time.frameCount / Time.realtimeSinceStartup : 0f;
    GA_Queue.Add("GA:AverageFPS", fps);
  }
}

public static class GA_Submit
{
  public static string GetBaseURL(bool inclVersion)
  {
    return inclVersion ? "http://api.gameanalytics.com/1" : "http://api.gameanalytics.com";
  }

  // Whether the server answered the request: never for a failed one.
  public static bool CheckServerReply(WWW www)
  {
    return string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text);
  }
}

public static class GA_MiniJSON
{
  // Decodes JSON text as the SDK's decoder did, for the reply object its callers read: an object as a Hashtable
  // (through MiniJSON's decoding); null where the text isn't a JSON object.
  public static object JsonDecode(string json)
  {
    IDictionary table = MiniJSON.Json.Deserialize(json) as IDictionary;
    // Only the top level is a Hashtable: nested objects stay Dictionary and arrays List, unlike
    // the SDK's Hashtable and ArrayList.
    return table == null ? null : new Hashtable(table);
  }
}
