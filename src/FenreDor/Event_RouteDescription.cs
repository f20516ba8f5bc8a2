/*
 * Wraps one route description text for protobuf-net, and the text starts as an empty string.
 */
using ProtoBuf;

namespace FenreDor
{
    [ProtoContract]
    public class Event_RouteDescription
    {
        public Event_RouteDescription()
        {
            Text = string.Empty;
        }

        [ProtoMember(1, IsRequired = true)]
        public string Text { get; set; }
    }
}
