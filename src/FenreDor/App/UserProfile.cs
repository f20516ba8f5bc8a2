/*
 * Holds the settings of one logging profile: an HTTP server address, login credentials, two
 * logging intervals, a bearing value, a GPS polling period, a logging mode and several ids.
 * protobuf-net reads and writes it by the numbered ProtoMember attributes, so those numbers, not
 * the property names or their order in the class, make up the stored format. The constructor gives
 * each of the fourteen members a starting value, so no property begins as null except where one is
 * assigned later.
 */
using ProtoBuf;

namespace FenreDor.App
{
    [ProtoContract]
    public class UserProfile
    {
        /// <summary>
        /// FREE_LOG and LOG_BOOK get the integer values 0 and 1 from their declaration order, and
        /// those integers are what gets stored, so inserting or reordering members changes how
        /// saved profiles read back.
        /// </summary>
        public enum eLoggingType
        {
            FREE_LOG,
            LOG_BOOK
        }

        public UserProfile()
        {
            TroId = 0;
            TroSecondId = 0;
            YadroServerHttpString = "http://www.logserver.example:27777";
            Login = "demouser";
            Password = "";
            LogIntervalWithBearing = 5;
            LogIntervalStraight = 300;
            LogBearing = 10;
            ProfileId = 0;
            ProfileName = "New profile";
            GpsAcquireEveryNSec = 3;
            LogEventsOnly = false;
            LoggingType = eLoggingType.LOG_BOOK;
            FirmenIdentificator = string.Empty;
        }

        /// <summary>
        /// IsRequired = true makes protobuf-net write each member even when it holds its default
        /// value, such as a TroId of 0 or an empty FirmenIdentificator.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public long TroId { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public string YadroServerHttpString { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public string Login { get; set; }

        [ProtoMember(4, IsRequired = true)]
        public string Password { get; set; }

        [ProtoMember(5, IsRequired = true)]
        public int LogIntervalWithBearing { get; set; }

        [ProtoMember(6, IsRequired = true)]
        public int LogIntervalStraight { get; set; }

        [ProtoMember(7, IsRequired = true)]
        public ushort LogBearing { get; set; }

        [ProtoMember(8, IsRequired = true)]
        public uint ProfileId { get; set; }

        [ProtoMember(9, IsRequired = true)]
        public string ProfileName { get; set; }

        [ProtoMember(10, IsRequired = true)]
        public int GpsAcquireEveryNSec { get; set; }

        [ProtoMember(11, IsRequired = true)]
        public bool LogEventsOnly { get; set; }

        [ProtoMember(12, IsRequired = true)]
        public eLoggingType LoggingType { get; set; }

        /// <summary>
        /// Field 13 was placed after 12 even though the constructor sets it next to TroId. Its
        /// number, not its position in the class, is what counts on the wire.
        /// </summary>
        [ProtoMember(13, IsRequired = true)]
        public long TroSecondId { get; set; }

        [ProtoMember(14, IsRequired = true)]
        public string FirmenIdentificator { get; set; }

    }
}
