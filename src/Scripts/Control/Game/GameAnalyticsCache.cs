/*
 * Buffers design events in a pool of 1000 preallocated slots and flushes them in one batch. Init
 * must run before AddEvent; SendEvents submits the FPS event, replays every buffered event in
 * order, then forces the queue to send.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameAnalyticsCache 
{
    static int EVENT_TYPES_MAX = 1000;
    static int cacheCount;

    struct Event
    {
        public string name;
        public float? value;
    }

    static List<Event> cacheEvent;


    public static void Init()
    {
        cacheCount = 0;
        cacheEvent = new List<Event>(EVENT_TYPES_MAX);
        for (int i = 0; i < EVENT_TYPES_MAX; i++)
        {
            cacheEvent.Add(new Event());
        }
    }

    public static void AddEvent(string eventName, float? eventValue = null)
    {
        // Once all slots are used, new events are dropped until SendEvents empties the buffer.
        if (cacheCount == EVENT_TYPES_MAX)
        {
            return;
        }

        // Event is a struct, so the copy is edited and written back into the list.
        Event cache = cacheEvent[cacheCount];
        cache.name = eventName;
        cache.value = eventValue;
        cacheEvent[cacheCount] = cache;

        cacheCount++;
    }

    public static void SendEvents()
    {
        // send frame rate event
        GA_SpecialEvents.SubmitAverageFPS();

        // send cached events
        for (int i = 0; i < cacheCount; i++)
        {
            GA.API.Design.NewEvent(cacheEvent[i].name, cacheEvent[i].value);
        }

        // Only the count is reset, so the slots are reused.
        cacheCount = 0;

        // force
        GA_Queue.ForceSubmit();
    }
}
