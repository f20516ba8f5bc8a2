/*
 * Extension methods that turn objects into protobuf-net bytes and back, and that pack and unpack
 * argument messages. An argument message is a protobuf-encoded List<byte[]> built by
 * ListToByteArray, in which element 0 usually carries a one-byte command. Most ValidateArgs
 * overloads check that command byte and then decode elements 1 to n into typed outputs, while the
 * overloads without a target byte decode from element 0 on. Decode failures come back as false.
 * The message must hold at least as many elements as an overload indexes, and sender and receiver
 * must agree on element order and types.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RensaRel.Serialization
{
    public static class ProtobufSerializer
    {
        /// <summary>
        /// Non-generic form for a type known only at run time. Exceptions from protobuf-net
        /// propagate to the caller, and the using block still disposes the stream.
        /// </summary>
        public static object? DeserializeProtobuf(this byte[] data, Type T)
        {
            object? obj = null;
            using (MemoryStream ms = new MemoryStream(data))
            {
                obj = Serializer.NonGeneric.Deserialize(T, ms);
                ms.Close();
            }
            return obj;
        }

        /// <summary>
        /// Returns the decoded T. On a decode error the exception is thrown on to the caller, so
        /// the default(T) assigned in the catch is never returned.
        /// </summary>
        public static T? DeserializeProtobuf<T>(this byte[] data)
        {
            T? obj = default(T);
            using (MemoryStream ms = new MemoryStream(data))
            {
                try
                {
                    obj = Serializer.Deserialize<T>(ms);
                }
                catch (Exception ex)
                {
                    obj = default(T);
                    throw ex;
                }
                finally
                {
                    ms.Close();
                }
            }
            return obj;
        }

        /// <summary>
        /// Returns true with the decoded value, or false with result left at default(T) when
        /// protobuf-net throws any exception. A null data array throws from the MemoryStream
        /// constructor, which sits outside the try.
        /// </summary>
        public static bool TryDeserializeProtobuf<T>(this byte[] data, out T? result)
        {
            bool bResult = true;
            result = default(T);
            using (MemoryStream ms = new MemoryStream(data))
            {
                try
                {
                    result = Serializer.Deserialize<T>(ms);
                }
                catch (Exception)
                {
                    bResult = false;
                }
                ms.Close();
            }
            return bResult;
        }

        /// <summary>
        /// Serializes by the runtime type of data through the non-generic API, so the object's own
        /// contract decides the layout; ToArray copies only the bytes written.
        /// </summary>
        public static byte[] SerializeProtobuf(this object data)
        {
            byte[] res;
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.NonGeneric.Serialize(ms, data);
                res = ms.ToArray();
                ms.Close();
            }
            return res;
        }

        public static string SerializeProtobufBase64(this object data)
        {
            return Convert.ToBase64String(SerializeProtobuf(data));
        }

        /// <summary>
        /// This is the inverse of SerializeProtobufBase64. Malformed base64 throws from Convert
        /// before any decoding, and decode errors are rethrown as in DeserializeProtobuf.
        /// </summary>
        public static T? DeserializeProtobufBase64<T>(this string base64)
        {
            return DeserializeProtobuf<T>(Convert.FromBase64String(base64));
        }

        public static List<byte[]>? GetList(this byte[] ba)
        {
            // Decodes an argument message into its raw elements, or returns null if decoding
            // fails.
            return TryDeserializeProtobuf<List<byte[]>>(ba, out List<byte[]> list) ? list : null;
        }

        /// <summary>
        /// Packs values into one argument message: each value is converted by ListToByteArrayList
        /// and the whole list is serialized once. For example, ListToByteArray((byte)3, ev) gives a
        /// list whose element 0 is {3} and whose element 1 is the protobuf bytes of ev.
        /// </summary>
        public static byte[] ListToByteArray(params object[] objs)
        {
            return SerializeProtobuf(
                        ListToByteArrayList(objs));
        }

        public static List<byte[]> ListToByteArrayList(params object[] objs)
        {
            // Takes the first case that matches: a byte[] is kept as is, a byte becomes a one-byte
            // array, and an int from 0 to 255 becomes one byte (7 gives {7}). Everything else,
            // including ints such as 300 or -1, is serialized with protobuf-net. This is what lets
            // receivers read a command as [0][0].
            return objs.Select<object, byte[]>(x => x is byte[] ? (x as byte[])! : x is byte ? new byte[1] { (byte)x } : x is int && (int)x <= byte.MaxValue && (int)x >= byte.MinValue ? new byte[1] { (byte)((int)x) } : SerializeProtobuf(x)).ToList();
        }

        /// <summary>
        /// True only when the message decodes to exactly one element whose first byte equals
        /// bTargetValue, that is a bare command with no arguments. Null args return false before
        /// any decoding.
        /// </summary>
        public static bool ValidateArgs(this byte[] args, byte bTargetValue)
        {
            return args != null
                    && TryDeserializeProtobuf<List<byte[]>>(args, out List<byte[]> list)
                    && list.Count == 1
                    && list[0][0] == bTargetValue;
        }

        public static bool ValidateArgs(this byte[] args, byte bTargetValue, out byte? firstByte)
        {
            firstByte = default(byte?);
            // Same test as above, but the assignment sits before the count check, so firstByte
            // holds the first byte of element 0 whenever the list decodes and is non-empty, even
            // if the count or the byte does not match.
            return args != null && TryDeserializeProtobuf<List<byte[]>>(args, out List<byte[]> list) && list.Count != 0 && (firstByte = list[0][0]) is byte b && list.Count == 1 && b == bTargetValue;
        }

        /// <summary>
        /// Checks only the first byte of element 0 and leaves any further elements to the caller.
        /// For null or empty args, list stays the new empty list; after a failed decode it is null,
        /// because TryDeserializeProtobuf resets it to default.
        /// </summary>
        public static bool ValidateFirstArg(this byte[] args, byte bTargetValue, out List<byte[]> list)
        {
            list = new List<byte[]>();
            return args != null
                    && args.Length != 0
                    && TryDeserializeProtobuf<List<byte[]>>(args, out list!)
                    && list[0][0] == bTargetValue;
        }

        /// <summary>
        /// Returns the command byte of a message, or null for null, empty or undecodable input; a
        /// message built from ListToByteArray((byte)5, x) yields 5.
        /// </summary>
        public static byte? GetFirstArg(this byte[] args)
        {
            List<byte[]> firstArgContainer = new List<byte[]>();
            return args == null || args.Length == 0 || !TryDeserializeProtobuf<List<byte[]>>(args, out firstArgContainer!)
                        ? (byte?)null
                        : firstArgContainer[0][0];
        }

        /// <summary>
        /// The base check for the typed overloads: true when args is non-empty and decodes as a
        /// list, with no test of element count or command byte.
        /// </summary>
        public static bool ValidateArgList(this byte[] args, out List<byte[]> list)
        {
            list = new List<byte[]>();
            return args != null
                    && args.Length != 0
                    && TryDeserializeProtobuf<List<byte[]>>(args, out list!);
        }

        /// <summary>
        /// Element 0 must start with bTargetValue and element 1 must decode as T1. The two- to
        /// four-argument forms below read elements 1 to n in order and stop at the first failure,
        /// so the later outputs keep their default values.
        /// </summary>
        public static bool ValidateArgs<T1>(this byte[] args, byte bTargetValue, out T1? item1)
        {
            item1 = default(T1);
            return
                ValidateFirstArg(args, bTargetValue, out List<byte[]> list)
                && TryDeserializeProtobuf<T1>(list[1], out item1);
        }

        public static bool ValidateArgs<T1, T2>(this byte[] args, byte bTargetValue, out T1? item1, out T2? item2)
        {
            item1 = default(T1);
            item2 = default(T2);
            return
                ValidateFirstArg(args, bTargetValue, out List<byte[]> list)
                && TryDeserializeProtobuf<T1>(list[1], out item1)
                && TryDeserializeProtobuf<T2>(list[2], out item2);
        }

        public static bool ValidateArgs<T1, T2, T3>(this byte[] args, byte bTargetValue, out T1? item1, out T2? item2, out T3? item3)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            return
                ValidateFirstArg(args, bTargetValue, out List<byte[]> list)
                && TryDeserializeProtobuf<T1>(list[1], out item1)
                && TryDeserializeProtobuf<T2>(list[2], out item2)
                && TryDeserializeProtobuf<T3>(list[3], out item3);
        }

        public static bool ValidateArgs<T1, T2, T3, T4>(this byte[] args, byte bTargetValue, out T1? item1, out T2? item2, out T3? item3, out T4? item4)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            item4 = default(T4);
            return
                ValidateFirstArg(args, bTargetValue, out List<byte[]> list)
                && TryDeserializeProtobuf<T1>(list[1], out item1)
                && TryDeserializeProtobuf<T2>(list[2], out item2)
                && TryDeserializeProtobuf<T3>(list[3], out item3)
                && TryDeserializeProtobuf<T4>(list[4], out item4);
        }

        /// <summary>
        /// firstByte holds the command byte that arrived whenever the message decodes, and is null
        /// only for null, empty or undecodable input; the result is true only for the target byte.
        /// </summary>
        public static bool ValidateArgs<T1>(this byte[] args, byte bTargetValue, out T1? item1, out byte? firstByte)
        {
            item1 = default(T1);
            if (!ValidateArgList(args, out List<byte[]> list))
            {
                firstByte = null;
                return false;
            }

            // Reading list[0][0] requires the decoded list to have a non-empty first element, and
            // this byte is taken before the target comparison.
            firstByte = list[0][0];
            return list[0][0] == bTargetValue && TryDeserializeProtobuf(list[1], out item1);
        }

        /// <summary>
        /// Two-argument form of the overload above: it follows the same firstByte rule, then
        /// decodes elements 1 and 2 in order, and a failure at element 1 leaves item2 at default.
        /// </summary>
        public static bool ValidateArgs<T1, T2>(this byte[] args, byte bTargetValue, out T1? item1, out T2? item2, out byte? firstByte)
        {
            item1 = default(T1);
            item2 = default(T2);
            if (!ValidateArgList(args, out List<byte[]> list))
            {
                firstByte = null;
                return false;
            }

            firstByte = list[0][0];
            return list[0][0] == bTargetValue
                && TryDeserializeProtobuf(list[1], out item1)
                && TryDeserializeProtobuf(list[2], out item2);
        }

        /// <summary>
        /// Three-argument form: after the command check, elements 1 to 3 decode in order.
        /// </summary>
        public static bool ValidateArgs<T1, T2, T3>(this byte[] args,
            byte bTargetValue,
            out T1? item1,
            out T2? item2,
            out T3? item3,
            out byte? firstByte)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            if (!ValidateArgList(args, out List<byte[]> list))
            {
                firstByte = null;
                return false;
            }

            firstByte = list[0][0];
            return list[0][0] == bTargetValue
                && TryDeserializeProtobuf(list[1], out item1)
                && TryDeserializeProtobuf(list[2], out item2)
                && TryDeserializeProtobuf(list[3], out item3);
        }

        /// <summary>
        /// Four-argument form: after the command check, elements 1 to 4 decode in order.
        /// </summary>
        public static bool ValidateArgs<T1, T2, T3, T4>(this byte[] args,
            byte bTargetValue,
            out T1? item1,
            out T2? item2,
            out T3? item3,
            out T4? item4,
            out byte? firstByte)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            item4 = default(T4);
            if (!ValidateArgList(args, out List<byte[]> list))
            {
                firstByte = null;
                return false;
            }

            firstByte = list[0][0];
            return list[0][0] == bTargetValue
                && TryDeserializeProtobuf(list[1], out item1)
                && TryDeserializeProtobuf(list[2], out item2)
                && TryDeserializeProtobuf(list[3], out item3)
                && TryDeserializeProtobuf(list[4], out item4);
        }

        /// <summary>
        /// The overloads without a target byte treat the message as plain data, with element 0 as
        /// the first typed value instead of a command byte. They must therefore be paired with
        /// messages built without a leading command.
        /// </summary>
        public static bool ValidateArgs<T1>(this byte[] args, out T1? item1)
        {
            item1 = default(T1);
            return ValidateArgList(args, out List<byte[]> list)
                    && TryDeserializeProtobuf(list[0], out item1);
        }

        /// <summary>
        /// Elements 0 and 1 decode in order, and a failure at element 0 leaves item2 at default.
        /// </summary>
        public static bool ValidateArgs<T1, T2>(this byte[] args, out T1? item1, out T2? item2)
        {
            item1 = default(T1);
            item2 = default(T2);
            return ValidateArgList(args, out List<byte[]> list)
                    && TryDeserializeProtobuf(list[0], out item1)
                    && TryDeserializeProtobuf(list[1], out item2);
        }

        public static bool ValidateArgs<T1, T2, T3>(this byte[] args, out T1? item1, out T2? item2, out T3? item3)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            return ValidateArgList(args, out List<byte[]> list)
                    && TryDeserializeProtobuf(list[0], out item1)
                    && TryDeserializeProtobuf(list[1], out item2)
                    && TryDeserializeProtobuf(list[2], out item3);
        }

        public static bool ValidateArgs<T1, T2, T3, T4>(this byte[] args, out T1? item1, out T2? item2, out T3? item3, out T4? item4)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            item4 = default(T4);
            return ValidateArgList(args, out List<byte[]> list)
                    && TryDeserializeProtobuf(list[0], out item1)
                    && TryDeserializeProtobuf(list[1], out item2)
                    && TryDeserializeProtobuf(list[2], out item3)
                    && TryDeserializeProtobuf(list[3], out item4);
        }

        /// <summary>
        /// Null-safe count test used by the List overloads below.
        /// </summary>
        public static bool IsHasAnyElement(this List<byte[]> args)
        {
            return args != null && args.Count > 0;
        }

        /// <summary>
        /// Same result as the byte[] GetFirstArg, but on a list that is already decoded, so no
        /// decoding is repeated.
        /// </summary>
        public static byte? GetFirstArg(this List<byte[]> args)
        {
            return args == null || args.Count == 0 ? (byte?)null : args[0][0];
        }

        /// <summary>
        /// Same result as ValidateArgs(list, byte) below.
        /// </summary>
        public static bool ValidateFirstArg(this List<byte[]> args, byte bTargetValue)
        {
            return args != null && args.Count > 0 && args[0][0] == bTargetValue;
        }

        /// <summary>
        /// Unlike ValidateArgs(byte[], byte), this does not require exactly one element, so a
        /// command followed by arguments also passes.
        /// </summary>
        public static bool ValidateArgs(this List<byte[]> args, byte bTargetValue)
        {
            return args != null && args.Count > 0 && args[0][0] == bTargetValue;
        }

        /// <summary>
        /// Typed reads on a decoded list mirror the byte[] overloads: the command is in element 0,
        /// values start at element 1, and they decode in order, stopping at the first failure.
        /// </summary>
        public static bool ValidateArgs<T1>(this List<byte[]> args, byte bTargetValue, out T1? item1)
        {
            item1 = default(T1);
            return ValidateFirstArg(args, bTargetValue)
                    && TryDeserializeProtobuf<T1>(args[1], out item1);
        }

        public static bool ValidateArgs<T1, T2>(this List<byte[]> args, byte bTargetValue, out T1? item1, out T2? item2)
        {
            item1 = default(T1);
            item2 = default(T2);
            return ValidateFirstArg(args, bTargetValue)
                    && TryDeserializeProtobuf<T1>(args[1], out item1)
                    && TryDeserializeProtobuf<T2>(args[2], out item2);
        }

        public static bool ValidateArgs<T1, T2, T3>(this List<byte[]> args, byte bTargetValue, out T1? item1, out T2? item2, out T3? item3)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            return ValidateFirstArg(args, bTargetValue)
                    && TryDeserializeProtobuf<T1>(args[1], out item1)
                    && TryDeserializeProtobuf<T2>(args[2], out item2)
                    && TryDeserializeProtobuf<T3>(args[3], out item3);
        }

        public static bool ValidateArgs<T1, T2, T3, T4>(this List<byte[]> args, byte bTargetValue, out T1? item1, out T2? item2, out T3? item3, out T4? item4)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            item4 = default(T4);
            return ValidateFirstArg(args, bTargetValue)
                    && TryDeserializeProtobuf<T1>(args[1], out item1)
                    && TryDeserializeProtobuf<T2>(args[2], out item2)
                    && TryDeserializeProtobuf<T3>(args[3], out item3)
                    && TryDeserializeProtobuf<T4>(args[4], out item4);
        }

        /// <summary>
        /// Without a target byte, values start at element 0. IsHasAnyElement only ensures that one
        /// element exists, so the two- to four-value forms rely on the list being long enough.
        /// </summary>
        public static bool ValidateArgs<T1>(this List<byte[]> args, out T1? item1)
        {
            item1 = default(T1);
            return IsHasAnyElement(args)
                    && TryDeserializeProtobuf(args[0], out item1);
        }

        public static bool ValidateArgs<T1, T2>(this List<byte[]> args, out T1? item1, out T2? item2)
        {
            item1 = default(T1);
            item2 = default(T2);
            return IsHasAnyElement(args)
                    && TryDeserializeProtobuf(args[0], out item1)
                    && TryDeserializeProtobuf(args[1], out item2);
        }

        public static bool ValidateArgs<T1, T2, T3>(this List<byte[]> args, out T1? item1, out T2? item2, out T3? item3)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            return IsHasAnyElement(args)
                    && TryDeserializeProtobuf(args[0], out item1)
                    && TryDeserializeProtobuf(args[1], out item2)
                    && TryDeserializeProtobuf(args[2], out item3);
        }

        public static bool ValidateArgs<T1, T2, T3, T4>(this List<byte[]> args, out T1? item1, out T2? item2, out T3? item3, out T4? item4)
        {
            item1 = default(T1);
            item2 = default(T2);
            item3 = default(T3);
            item4 = default(T4);
            return IsHasAnyElement(args)
                    && TryDeserializeProtobuf(args[0], out item1)
                    && TryDeserializeProtobuf(args[1], out item2)
                    && TryDeserializeProtobuf(args[2], out item3)
                    && TryDeserializeProtobuf(args[3], out item4);
        }
    }
}
