/*
 * Records an on/off state with a Bluetooth device name and a UTC timestamp. The property
 * initializer sets the timestamp to the moment the object is created.
 */
using ProtoBuf;
using System;

namespace FenreDor
{
    [ProtoContract]
    public class WtaEvent
    {
        [ProtoMember(1, IsRequired = true)]
        public DateTime udt { get; set; } = DateTime.UtcNow;   // universal day time = GMT
        public WtaEvent()
        {
        }

        [ProtoMember(2, IsRequired = true)]
        public bool IsOn { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public string BluetoothDeviceName { get; set; }
    }
}
