/*
 * Checks that the data contracts survive protobuf encoding. A PositionEvent carrying a nested
 * WtaEvent is decoded in two steps, with the inner type looked up from EventType. An
 * image-and-text event round-trips as bytes, and a UserProfile round-trips through Base64 text.
 */
using FenreDor;
using FenreDor.App;
using RensaRel.Serialization;
using System;
using Xunit;

namespace Tests
{
    public class ContractTests
    {
        [Fact]
        public void PositionCarriesItsEventPayload()
        {
            var wta = new WtaEvent { IsOn = true, BluetoothDeviceName = "car kit", udt = new DateTime(2026, 5, 1, 8, 30, 0) };
            var position = new PositionEvent(52.5, 13.4) { EventType = nameof(WtaEvent), Event = wta.SerializeProtobuf(), TroBusinessType = PositionEvent.eTroBusinessType.FREIZEIT };

            PositionEvent back = position.SerializeProtobuf().DeserializeProtobuf<PositionEvent>()!;
            Assert.Equal(52.5, back.Lat);
            Assert.Equal(PositionEvent.eTroBusinessType.FREIZEIT, back.TroBusinessType);
            // TroId was never set, yet it reads -1 after the round trip, so -1 is the value it
            // holds when nothing else is given.
            Assert.Equal(-1, back.TroId);

            Type eventType = typeof(PositionEvent).Assembly.GetType("FenreDor." + back.EventType)!;
            var payload = (WtaEvent)back.Event.DeserializeProtobuf(eventType)!;
            Assert.True(payload.IsOn);
            Assert.Equal("car kit", payload.BluetoothDeviceName);
            // Comparing udt checks that the DateTime survives the nested encoding, not just the
            // bool and string fields.
            Assert.Equal(wta.udt, payload.udt);

            var picture = new Event_ImageAndText { Image = new byte[] { 1, 2, 3 }, Text = "fuel" };
            var pictureBack = picture.SerializeProtobuf().DeserializeProtobuf<Event_ImageAndText>()!;
            Assert.Equal(new byte[] { 1, 2, 3 }, pictureBack.Image);
            Assert.Equal("fuel", pictureBack.Text);
        }

        [Fact]
        public void UserProfileRoundTripsThroughBase64()
        {
            var profile = new UserProfile
            {
                Login = "anna",
                ProfileName = "Weekdays",
                LoggingType = UserProfile.eLoggingType.FREE_LOG,
                TroSecondId = 4711,
                LogBearing = 25,
                LogEventsOnly = true,
            };

            // Serializes to Base64 text and back, then checks each field that was set, including
            // the enum, both integers and the bool.
            UserProfile back = profile.SerializeProtobufBase64().DeserializeProtobufBase64<UserProfile>()!;
            Assert.Equal("anna", back.Login);
            Assert.Equal("Weekdays", back.ProfileName);
            Assert.Equal(UserProfile.eLoggingType.FREE_LOG, back.LoggingType);
            Assert.Equal(4711, back.TroSecondId);
            Assert.Equal(25, back.LogBearing);
            Assert.True(back.LogEventsOnly);
        }
    }
}
