/*
 * Checks the JCE serialization layer. Tagged structs must encode and decode back to the same
 * values, and UniPacket frames must carry a request id, names and named values. A missing required
 * field must be reported, and every concrete JceStruct in the output folder must survive a
 * write-read-write cycle byte for byte. The last test finds the structs by reflection over every
 * dll and exe beside the tests and fills each one with sample values through Fill before encoding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ModuleInterface;
using Wup;
using Wup.Jce;
using Xunit;

namespace Zenterix.Tests.Foundation
{
    public class JceTests
    {
        [Fact]
        public void StartParamSurvivesEncodeAndDecode()
        {
            // The values go past small sizes: a uid above 32 bits, a negative sid, a 300-character
            // nick and a non-ASCII pipe name.
            var param = new StartParam { lUid = 1L << 40, lTid = 7, lSid = -3, hWnd = 0, sNick = new string('x', 300), sPipe1 = "p1", sPipe2 = "主播" };
            var os = new JceOutputStream();
            param.WriteTo(os);
            var back = new StartParam();
            back.ReadFrom(new JceInputStream(os.toByteArray()));
            Assert.Equal(param.lUid, back.lUid);
            Assert.Equal(param.lSid, back.lSid);
            Assert.Equal(param.sNick, back.sNick);
            Assert.Equal(param.sPipe2, back.sPipe2);
            // A reader that wants a later field skips the long string before it.
            Assert.Equal("p1", new JceInputStream(os.toByteArray()).Read("", 5, true));
        }

        [Fact]
        public void UniPacketCarriesIdNamesAndValues()
        {
            var packet = new UniPacket { RequestId = 31234, ServantName = "liveui", FuncName = "getLivingInfo" };
            packet.Put("tReq", new TafPush { iUri = 8000, vData = new List<byte> { 1, 2, 3 } });
            packet.Put(UniPacket.ReturnCodeName, -5);
            byte[] frame = packet.Encode();
            // The first four bytes hold the whole frame's length, prefix included, most
            // significant byte first.
            Assert.Equal(frame.Length, (frame[0] << 24) | (frame[1] << 16) | (frame[2] << 8) | frame[3]);

            // Two extra leading bytes check that Decode starts at the offset it is given.
            var withPrefix = new byte[frame.Length + 2];
            Array.Copy(frame, 0, withPrefix, 2, frame.Length);
            var back = new UniPacket();
            back.Decode(withPrefix, 2);
            Assert.Equal(31234, back.RequestId);
            Assert.Equal("getLivingInfo", back.FuncName);
            Assert.Equal(-5, back.Get<int>("", -1));
            Assert.Equal(8000, back.Get<TafPush>("tReq").iUri);
            Assert.Equal(new byte[] { 1, 2, 3 }, back.Get<TafPush>("tReq").vData);
            // A name that was never put returns the supplied default, here null, rather than
            // throwing.
            Assert.Null(back.Get<TafPush>("tRsp", null));
        }

        [Fact]
        public void MissingRequiredFieldIsReported()
        {
            var os = new JceOutputStream();
            new TafPush { iUri = 1 }.WriteTo(os);
            var input = new JceInputStream(os.toByteArray());
            // Tag 0 reads back as 1 through a long read, even though it was written from an int
            // field; tag 1, the unset vData, is then treated as missing, and a required read of it
            // throws.
            Assert.Equal(1L, input.Read(0L, 0, true));
            Assert.Throws<JceDecodeException>(() => input.Read(new List<byte>(), 1, true));
            // ReadJceStruct reports that the bytes are rejected as a StartParam by returning false
            // rather than throwing.
            Assert.False(WupHelper.ReadJceStruct(new StartParam(), new List<byte> { 0x06, 0x09 }));
        }

        /// <summary>Every JCE struct of the built assemblies writes, reads back and writes the same bytes.</summary>
        [Fact]
        public void EveryStructRoundTrips()
        {
            // Scans every dll and exe in the output folder so that structs from all built
            // assemblies are covered; the two Contains checks guard against a scan that finds
            // nothing.
            var types = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory)
                .Where(f => f.EndsWith(".dll") || f.EndsWith(".exe"))
                .SelectMany(f => LoadTypes(f))
                .Where(IsConcreteStruct)
                .ToList();
            Assert.Contains(typeof(StartParam), types);
            Assert.Contains(typeof(ZENTERIX.GetLivingInfoRsp), types);
            foreach (var type in types)
            {
                // Writes the filled sample, reads it into a fresh instance and writes again; equal
                // byte arrays show that each written field is also read back.
                var sample = (JceStruct)Fill(type, 0);
                var first = new JceOutputStream();
                sample.WriteTo(first);
                var back = (JceStruct)Activator.CreateInstance(type);
                back.ReadFrom(new JceInputStream(first.toByteArray()));
                var second = new JceOutputStream();
                back.WriteTo(second);
                Assert.True(first.toByteArray().SequenceEqual(second.toByteArray()), type.FullName);
            }
        }

        private static bool IsConcreteStruct(Type t)
        {
            try
            {
                // A public parameterless constructor is needed because the read-back instance is
                // made through Activator; types that throw during these checks are simply left
                // out.
                return typeof(JceStruct).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static IEnumerable<Type> LoadTypes(string file)
        {
            try
            {
                return Assembly.LoadFrom(file).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // When some types fail to load, the ones that did load are still used; the null
                // entries mark the failures.
                return e.Types.Where(t => t != null);
            }
            catch (Exception)
            {
                return new Type[0];
            }
        }

        /// <summary>
        /// Builds sample values: non-default primitives, the last enum value, one filled entry for
        /// maps and lists, and every readable and writable property for structs. Struct filling
        /// stops at depth 4, so self-referencing structs end with default instances instead of
        /// recursing forever.
        /// </summary>
        private static object Fill(Type type, int depth)
        {
            // Non-default values, with 300 above a byte's range and 1L << 35 above 32 bits.
            if (type == typeof(int)) return 300;
            if (type == typeof(long)) return 1L << 35;
            if (type == typeof(bool)) return true;
            if (type == typeof(float)) return 1.5f;
            if (type == typeof(ulong)) return 9UL;
            if (type == typeof(string)) return "值";
            // LastOrDefault is null for an enum with no members, and then the enum's zero value is
            // used.
            if (type.IsEnum) return Enum.GetValues(type).Cast<object>().LastOrDefault() ?? Activator.CreateInstance(type);
            if (type == typeof(byte)) return (byte)4;
            // Any other type needs a parameterless constructor; collections are recognized after
            // creation through the non-generic IDictionary and IList.
            var value = Activator.CreateInstance(type);
            if (value is IDictionary map)
            {
                var args = type.GetGenericArguments();
                map[Fill(args[0], depth + 1)] = Fill(args[1], depth + 1);
            }
            else if (value is IList list)
            {
                list.Add(Fill(type.GetGenericArguments()[0], depth + 1));
            }
            else if (value is JceStruct && depth < 4)
            {
                foreach (var p in type.GetProperties().Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0))
                {
                    p.SetValue(value, Fill(p.PropertyType, depth + 1));
                }
            }
            return value;
        }
    }
}
