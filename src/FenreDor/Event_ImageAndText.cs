/*
 * Pairs image bytes, null until set, with a text that starts empty; protobuf-net maps them as
 * members 1 and 2.
 */
namespace FenreDor
{
    [ProtoBuf.ProtoContract]
    public class Event_ImageAndText
    {
        public Event_ImageAndText()
        {
            Image = null;
            Text = string.Empty;
        }

        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public byte[] Image { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string Text { get; set; }
    }
}
