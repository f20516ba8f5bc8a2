/*
 * Exercises the protobuf helpers: decoding by generic type, by runtime Type and through Base64,
 * plus how each read reports bad input. It also covers command messages, which carry a command
 * byte followed by typed arguments. Those are read whole or after splitting with GetList, and also
 * without a command byte. Another case shows how ListToByteArrayList encodes small integers.
 */
using FenreDor;
using FenreDor.App;
using RensaRel.Serialization;
using System;
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class ProtobufSerializerTests
    {
        /// <summary>
        /// Bytes the decoder rejects, used to drive the failure path of each read method.
        /// </summary>
        static readonly byte[] Malformed = { 0xFF, 0xFF, 0xFF };

        [Fact]
        public void EncodesAndDecodesByTypeAndBase64()
        {
            var route = new Event_RouteDescription { Text = "north gate" };
            byte[] bytes = route.SerializeProtobuf();

            Assert.Equal("north gate", bytes.DeserializeProtobuf<Event_RouteDescription>()!.Text);
            Assert.Equal("north gate", ((Event_RouteDescription)bytes.DeserializeProtobuf(typeof(Event_RouteDescription))!).Text);
            Assert.Equal("north gate", route.SerializeProtobufBase64().DeserializeProtobufBase64<Event_RouteDescription>()!.Text);

            // TryDeserializeProtobuf signals failure by returning false and leaving the out value
            // null, while DeserializeProtobuf throws on the same bytes.
            Assert.False(Malformed.TryDeserializeProtobuf(out Event_RouteDescription? bad));
            Assert.Null(bad);
            Assert.ThrowsAny<Exception>(() => Malformed.DeserializeProtobuf<Event_RouteDescription>());
        }

        [Fact]
        public void CommandMessagesCarryTheCommandByteAndTypedArguments()
        {
            var profile = new UserProfile { Login = "anna" };
            var position = new PositionEvent(48.1, 11.5);
            byte[] message = ProtobufSerializer.ListToByteArray((byte)0x21, profile, position);

            Assert.True(message.ValidateArgs(0x21, out UserProfile? p, out PositionEvent? pos));
            Assert.Equal("anna", p!.Login);
            Assert.Equal(11.5, pos!.Lon);
            // A different expected command makes ValidateArgs return false, yet GetFirstArg still
            // reads the 0x21 that was sent.
            Assert.False(message.ValidateArgs(0x22, out p, out pos));
            Assert.Equal((byte)0x21, message.GetFirstArg());

            Assert.True(message.ValidateArgs(0x21, out p, out pos, out byte? arrived));
            Assert.Equal((byte)0x21, arrived);
            // With the arrived parameter, a command mismatch still reports the command that came,
            // and only unreadable input leaves arrived null.
            Assert.False(message.ValidateArgs(0x22, out p, out pos, out arrived));
            Assert.Equal((byte)0x21, arrived);
            Assert.False(Malformed.ValidateArgs(0x21, out p, out pos, out arrived));
            Assert.Null(arrived);

            List<byte[]> list = message.GetList()!;
            // GetList splits the message into three byte arrays: the command byte and both
            // arguments. The list has its own ValidateArgs and GetFirstArg.
            Assert.Equal(3, list.Count);
            Assert.True(list.ValidateArgs(0x21, out p, out pos));
            Assert.Equal("anna", p!.Login);
            Assert.Equal((byte)0x21, list.GetFirstArg());

            // With no command byte, the overload without a command reads the arguments starting
            // from the first element.
            byte[] pure = ProtobufSerializer.ListToByteArray(profile, position);
            Assert.True(pure.ValidateArgs(out p, out pos));
            Assert.Equal(48.1, pos!.Lat);
            Assert.True(pure.GetList()!.ValidateArgs(out p, out pos));
            Assert.Equal("anna", p!.Login);
        }

        [Fact]
        public void CommandOnlyMessagesAndSmallIntegers()
        {
            Assert.True(ProtobufSerializer.ListToByteArray((byte)5).ValidateArgs(5));
            // One argument more than the caller asks for makes ValidateArgs fail even though the
            // command 5 matches, and arrived still reports 5.
            Assert.False(ProtobufSerializer.ListToByteArray((byte)5, 7).ValidateArgs(5));
            Assert.False(ProtobufSerializer.ListToByteArray((byte)5, 7).ValidateArgs(5, out byte? arrived));
            Assert.Equal((byte)5, arrived);

            // Each argument is encoded on its own: int 7 and byte 9 each come out as a single
            // byte, and 300 is read back through DeserializeProtobuf<int>.
            List<byte[]> args = ProtobufSerializer.ListToByteArrayList(7, 300, (byte)9);
            Assert.Equal(new byte[] { 7 }, args[0]);
            Assert.Equal(300, args[1].DeserializeProtobuf<int>());
            Assert.Equal(new byte[] { 9 }, args[2]);

            // An empty message has no first argument, so GetFirstArg gives null, and GetList gives
            // null for unreadable bytes.
            Assert.Null(ProtobufSerializer.ListToByteArray().GetFirstArg());
            Assert.Null(Malformed.GetList());
        }
    }
}
