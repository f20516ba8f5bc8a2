/*
 * Builds one command message holding a UserProfile and a PositionEvent, then reads it back twice.
 * The first read uses the right command byte and the second uses a different one. The
 * PositionEvent carries a nested event whose class is found by name at runtime. Last, it connects
 * and disconnects a ServiceConnector by hand to show the bound service reaching the caller.
 */
using Android.Content;
using FenreDor;
using FenreDor.App;
using RensaRel.Android.Services;
using RensaRel.Serialization;
using System;

namespace Example
{
    /// <summary>
    /// Plays a client that sends a profile and a position as one command message, the receiver that
    /// reads it back, and Android's part in binding a service in the same process.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// ValidateArgs compares the message's first element against this byte, so a message is
        /// only read as the command it was built with.
        /// </summary>
        const byte LogPosition = 0x21;
        const byte SaveProfile = 0x22;

        class GpsLogService
        {
            public string Name { get; }

            public GpsLogService(string name)
            {
                Name = name;
            }
        }

        static byte[] Send()
        {
            var profile = new UserProfile { Login = "anna", ProfileName = "Weekdays" };
            var wta = new WtaEvent { IsOn = true, BluetoothDeviceName = "car kit" };
            // Event holds the WtaEvent as its own protobuf bytes, and EventType records only the
            // class name, which the receiver uses to pick the type to decode into.
            var position = new PositionEvent(52.52, 13.405) { EventType = nameof(WtaEvent), Event = wta.SerializeProtobuf() };
            // The command byte goes first, then each argument in order, and ValidateArgs hands
            // them back through out parameters in that order.
            return ProtobufSerializer.ListToByteArray(LogPosition, profile, position);
        }

        public static void Main()
        {
            byte[] message = Send();
            Console.WriteLine($"sent {message.Length} bytes");

            if (message.ValidateArgs(LogPosition, out UserProfile? profile, out PositionEvent? position))
            {
                Console.WriteLine($"login {profile!.Login}, profile {profile.ProfileName}");
                Console.WriteLine($"position {position!.Lat}, {position.Lon}, event {position.EventType}");
                // EventType holds the bare class name, so the namespace is prefixed here.
                // Assembly.GetType returns null for a name it can't find.
                Type eventType = typeof(PositionEvent).Assembly.GetType("FenreDor." + position.EventType)!;
                object payload = position.Event.DeserializeProtobuf(eventType)!;
                foreach (var property in eventType.GetProperties())
                {
                    Console.WriteLine($"  {property.Name} = {property.GetValue(payload)}");
                }
            }

            // The same bytes read as SaveProfile give false, while arrived still reports 0x21, so
            // the caller learns which command actually came. This call also overwrites profile and
            // position.
            bool saved = message.ValidateArgs(SaveProfile, out profile, out position, out byte? arrived);
            Console.WriteLine($"read as command 0x{SaveProfile:X2}: {saved}, command that arrived 0x{arrived:X2}");

            var connector = new ServiceConnector<ServiceBinder<GpsLogService>>(() => Console.WriteLine("OnBound ran"));
            var name = new ComponentName("org.example.gpslog", "GpsLogService");
            // Calling OnServiceConnected directly with the binder object is how a same-process
            // service is handed over. It runs the OnBound callback, sets isBound and exposes the
            // service through RemoteService.
            connector.OnServiceConnected(name, new ServiceBinder<GpsLogService>(new GpsLogService("gps logger")));
            Console.WriteLine($"isBound {connector.isBound}, service {connector.RemoteService.Service.Name}");
            // After disconnecting, isBound reads false.
            connector.OnServiceDisconnected(name);
            Console.WriteLine($"isBound {connector.isBound}");
        }
    }
}
