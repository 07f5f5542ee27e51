/*
 * Serializable data shapes for search tracking. HawkSearchTrackingRequest carries the client guid,
 * the visit and visitor ids, an event type name, and the event payload as a string. The other
 * classes hold the fields for page-load, click, search and autocomplete events. No behavior is
 * declared here.
 */
using System;

namespace Miravia.Application.HawkSearch
{
    [Serializable]
    public class HawkSearchTrackingRequest
    {
        public string ClientGuid { get; set; }
        public string EventType { get; set; }
        public string EventData { get; set; }
        public Guid VisitId { get; set; }
        public Guid VisitorId { get; set; }
    }

    [Serializable]
    public class HawkSearchTrackingPageLoadEventData
    {
        public int PageTypeId { get; set; }
        public string Qs { get; set; }
        public string RequestPath { get; set; }
    }

    [Serializable]
    public class HawkSearchTrackingClickEventData
    {
        public Guid TrackingId { get; set; }
        public string UniqueId { get; set; }
    }

    [Serializable]
    public class HawkSearchTrackingSearchEventData
    {
        /// <summary>
        /// TrackingId is a string here but a Guid in the click event data, so the two payloads
        /// cannot share one tracking-id type.
        /// </summary>
        public string TrackingId { get; set; }
        public Guid QueryId { get; set; }
        public string TypeId { get; set; }
    }

    [Serializable]
    public class HawkSearchTrackingAutocompleteEventData
    {
        public string Keyword { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
