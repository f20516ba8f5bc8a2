/*
 * Carries one position fix together with what came with it: coordinates, an optional bearing,
 * speed, altitude and accuracy, a timestamp, a Tro id, an event type string with an opaque event
 * payload, a private flag, a business type and a Bluetooth device name. protobuf-net maps it by
 * the numbered members, so those numbers are the wire format and must stay stable.
 */
using FenreDor.App;
using ProtoBuf;
using System;

namespace FenreDor
{
    [ProtoContract]
    public class PositionEvent
    {
        /// <summary>
        /// The values 0 to 5 follow declaration order and are the integers protobuf-net stores, so
        /// new members belong at the end.
        /// </summary>
        public enum eTroBusinessType
        {
            UNKNOWN,
            FAHRTENBUCH,
            FREIZEIT,
            BYTROID,
            BYTROEXTERNALID,
            EachXMin

        }
        public PositionEvent(double lat, double lon)
        {
            Lat = lat;
            Lon = lon;
            Provider = "";
            udt = new DateTime(1970, 01, 01);
            TroId = -1;
            EventType = "";
            PrivatePosition = false;
            TroBusinessType = eTroBusinessType.UNKNOWN;
            BluetoothDeviceName = string.Empty;
        }

        /// <summary>
        /// Chains to the coordinate constructor so both ways of creating an instance get the same
        /// defaults, with Lat and Lon at 0.0; Bearing, Speed, Altitude and Accuracy are set by
        /// neither constructor and stay null.
        /// </summary>
        public PositionEvent() : this(0.0, 0.0)
        {
        }

        [ProtoMember(1, IsRequired = true)]
        public double Lat { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public double Lon { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public string Provider { get; set; }

        [ProtoMember(4, IsRequired = true)]
        public float? Bearing { get; set; }

        [ProtoMember(5, IsRequired = true)]
        public float? Speed { get; set; }

        [ProtoMember(6, IsRequired = true)]
        public double? Altitude { get; set; }

        [ProtoMember(7, IsRequired = true)]
        public float? Accuracy { get; set; }

        [ProtoMember(8, IsRequired = true)]
        public DateTime udt { get; set; }   // universal day time = GMT

        [ProtoMember(9, IsRequired = true)]
        public long TroId { get; set; }

        [ProtoMember(10, IsRequired = true)]
        public string EventType { get; set; }

        [ProtoMember(11, IsRequired = true)]
        public byte[] Event { get; set; }

        [ProtoMember(12, IsRequired = true)]
        public bool PrivatePosition { get; set; }

        [ProtoMember(13, IsRequired = true)]
        public eTroBusinessType TroBusinessType { get; set; }

        [ProtoMember(14, IsRequired = true)]
        public string BluetoothDeviceName { get; set; }
    }
}
