/*
 * Round-trips values through ExtensibleBinaryStreamWriter and ExtensibleBinaryStreamReader over a
 * MemoryStream, and also checks BoyerMooreSearch and TextLogWriter. Write runs a writer delegate,
 * flushes and rewinds, so each reader starts at the first byte. Read steps node by node through
 * ElementStart, Attribute, Content and ElementEnd, and returns false once none is left. The
 * MoveToNext methods jump ahead and skip whatever was left unread. The typed ReadContentAs calls
 * throw ArgumentException on a value of another type or on a node with no value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TorleLix.Evrelix.Identity;
using TorleLix.Evrelix.IO;
using Xunit;

namespace TorleLix.Tests
{
    public class ExtensibleBinaryStreamTests
    {
        private static MemoryStream Write(Action<ExtensibleBinaryStreamWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            ExtensibleBinaryStreamWriter writer = new ExtensibleBinaryStreamWriter(stream);
            write(writer);
            // The flush pushes anything still buffered in the writer into the stream before it is
            // rewound.
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void DocumentIsReadBack()
        {
            MemoryStream stream = Write(writer =>
            {
                writer.WriteStartElement(0x123);
                // Attribute 5, holding 200, comes back typed as Int32.
                writer.WriteAttribute(5, 200);
                writer.WriteContent(7);
                writer.WriteEndElement();
            });
            ExtensibleBinaryStreamReader reader = new ExtensibleBinaryStreamReader(stream);

            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamNode.ElementStart, reader.NodeType);
            Assert.Equal(0x123, reader.ElementId);
            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamNode.Attribute, reader.NodeType);
            Assert.Equal(5, reader.AttributeId);
            Assert.Equal(ExtensibleBinaryStreamData.Int32, reader.DataType);
            Assert.Equal(200, reader.ReadContentAsInt32());
            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamNode.Content, reader.NodeType);
            // Asking for a string from Int32 content throws without consuming the value, since the
            // next line still reads 7.
            Assert.Throws<ArgumentException>(() => reader.ReadContentAsString());
            Assert.Equal(7, reader.ReadContentAsInt32());
            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamNode.ElementEnd, reader.NodeType);
            // ElementEnd reports the id of the element it closes.
            Assert.Equal(0x123, reader.ElementId);
            Assert.False(reader.Read());

            // Disposing the reader closes the MemoryStream under it, and Close after Dispose does
            // not throw.
            reader.Dispose();
            Assert.False(stream.CanRead);
            Assert.Throws<ObjectDisposedException>(() => reader.Read());
            reader.Close();
        }

        private static byte[] Bytes(int count, int seed)
        {
            byte[] bytes = new byte[count];
            // Byte i is i × 7 + seed, cut to 8 bits. Seed 1 gives 1, 8, 15 and so on, and the
            // 300-byte run wraps past 255.
            for (int i = 0; i < count; i++) bytes[i] = (byte)(i * 7 + seed);
            return bytes;
        }

        public static IEnumerable<object[]> Values()
        {
            // Long and short variants of the string and byte values check both sizes; 300 bytes is
            // more than a single byte can count.
            yield return new object[] { "string", new string('é', 200) };
            yield return new object[] { "short string", "hi" };
            yield return new object[] { "bytes", Bytes(300, 1) };
            yield return new object[] { "short bytes", Bytes(10, 2) };
            // An array of exactly Druid.Length bytes, which the writer switch wraps into a Druid.
            yield return new object[] { "druid", Bytes(Druid.Length, 3) };
            yield return new object[] { "decimal", -12345.6789m };
            yield return new object[] { "datetime", new DateTime(2020, 2, 29, 1, 2, 3, DateTimeKind.Utc) };
            yield return new object[] { "guid", new Guid("0f8fad5b-d9cb-469f-a165-70867728950e") };
            yield return new object[] { "bool", true };
            yield return new object[] { "byte", (byte)250 };
            yield return new object[] { "sbyte", (sbyte)-5 };
            yield return new object[] { "short", (short)-3000 };
            yield return new object[] { "ushort", (ushort)60000 };
            // Each unsigned value lies beyond the matching signed maximum (for example 4000000000
            // > 2147483647), so a read that mixed up signs would not return it.
            yield return new object[] { "uint", 4000000000u };
            yield return new object[] { "long", -5000000000L };
            yield return new object[] { "ulong", 18000000000000000000UL };
            yield return new object[] { "double", Math.PI };
            yield return new object[] { "float", 1.5f };
        }

        [Theory]
        [MemberData(nameof(Values))]
        public void ElementValuesAreReadBack(string kind, object value)
        {
            MemoryStream stream = Write(writer =>
            {
                switch (kind)
                {
                    // The casts pick the WriteElement overload for each type at compile time, and
                    // every value is written as element 1.
                    case "string": case "short string": writer.WriteElement(1, (string)value); break;
                    case "bytes": case "short bytes": writer.WriteElement(1, (byte[])value, 0, ((byte[])value).Length); break;
                    case "druid": writer.WriteElement(1, new Druid((byte[])value)); break;
                    case "decimal": writer.WriteElement(1, (decimal)value); break;
                    case "datetime": writer.WriteElement(1, (DateTime)value); break;
                    case "guid": writer.WriteElement(1, (Guid)value); break;
                    case "bool": writer.WriteElement(1, (bool)value); break;
                    case "byte": writer.WriteElement(1, (byte)value); break;
                    case "sbyte": writer.WriteElement(1, (sbyte)value); break;
                    case "short": writer.WriteElement(1, (short)value); break;
                    case "ushort": writer.WriteElement(1, (ushort)value); break;
                    case "uint": writer.WriteElement(1, (uint)value); break;
                    case "long": writer.WriteElement(1, (long)value); break;
                    case "ulong": writer.WriteElement(1, (ulong)value); break;
                    case "double": writer.WriteElement(1, (double)value); break;
                    case "float": writer.WriteElement(1, (float)value); break;
                }
            });
            ExtensibleBinaryStreamReader reader = new ExtensibleBinaryStreamReader(stream);
            // From the start of the stream, this lands on the content of element 1.
            Assert.True(reader.MoveToNextContent());

            object read = kind switch
            {
                "string" or "short string" => reader.ReadContentAsString(),
                "bytes" or "short bytes" => reader.ReadContentAsBytes(),
                "druid" => Copy(reader.ReadContentAsDruid()),
                "decimal" => reader.ReadContentAsDecimal(),
                "datetime" => reader.ReadContentAsDateTime(),
                "guid" => reader.ReadContentAsGuid(),
                "bool" => reader.ReadContentAsBoolean(),
                "byte" => reader.ReadContentAsByte(),
                "sbyte" => reader.ReadContentAsSByte(),
                "short" => reader.ReadContentAsInt16(),
                "ushort" => reader.ReadContentAsUInt16(),
                "uint" => reader.ReadContentAsUInt32(),
                "long" => reader.ReadContentAsInt64(),
                "ulong" => reader.ReadContentAsUInt64(),
                "double" => reader.ReadContentAsDouble(),
                "float" => (object)(float)reader.ReadContentAsSingle(),
                _ => null,
            };

            // Arrays compare element by element, and boxed values by type and value.
            Assert.Equal(value, read);
            // After the single value, only the element's end remains.
            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamNode.ElementEnd, reader.NodeType);
            Assert.False(reader.Read());
        }

        private static byte[] Copy(Druid druid)
        {
            byte[] bytes = new byte[Druid.Length];
            druid.CopyTo(bytes, 0);
            return bytes;
        }

        [Fact]
        public void AttributesOfEveryLengthAndHighElementIdsAreReadBack()
        {
            string longText = new string('x', 300);
            MemoryStream stream = Write(writer =>
            {
                // 8191 is 0x1FFF, the highest element id these tests use.
                writer.WriteStartElement(8191);
                writer.WriteAttribute(1, "name");
                // A 300-character attribute sits beside a short one and a 4-byte binary attribute.
                writer.WriteAttribute(2, longText);
                writer.WriteAttribute(3, Bytes(4, 0), 0, 4);
                // An attribute written with only an id has the Empty data type.
                writer.WriteAttribute(4);
                writer.WriteEndElement();
            });
            ExtensibleBinaryStreamReader reader = new ExtensibleBinaryStreamReader(stream);

            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamNode.ElementStart, reader.NodeType);
            Assert.Equal(8191, reader.ElementId);
            Assert.True(reader.Read());
            Assert.Equal("name", reader.ReadContentAsString());
            Assert.True(reader.Read());
            Assert.Equal(longText, reader.ReadContentAsString());
            Assert.True(reader.Read());
            Assert.Equal(Bytes(4, 0), reader.ReadContentAsBytes());
            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamData.Empty, reader.DataType);
            Assert.True(reader.Read());
            Assert.Equal(ExtensibleBinaryStreamNode.ElementEnd, reader.NodeType);
            // An ElementEnd node carries no value, so reading it as a string throws.
            Assert.Throws<ArgumentException>(() => reader.ReadContentAsString());
        }

        [Fact]
        public void NavigationSkipsUnreadAndReadValues()
        {
            MemoryStream stream = Write(writer =>
            {
                writer.WriteStartElement(0);
                // Element 0 holds elements 1, 2, 5, 3 and 4, in that order.
                writer.WriteElement(1, Bytes(40, 0), 0, 40);
                writer.WriteElement(2, 42);
                // The writer makes no empty binary value, so its two token bytes go in by hand.
                writer.WriteStartElement(5);
                writer.BaseStream.Write(new[] { (byte)ExtensibleBinaryStreamToken.BinaryContent8, (byte)0 });
                writer.WriteEndElement();
                writer.WriteElement(3, Bytes(5, 1), 0, 5);
                writer.WriteElement(4, 44);
                writer.WriteEndElement();
            });
            ExtensibleBinaryStreamReader reader = new ExtensibleBinaryStreamReader(stream);

            // MoveToNextElement(1) steps into element 0 and stops at the first element with id 1.
            Assert.True(reader.MoveToNextElement(1));
            Assert.True(reader.MoveToNextContent());
            // The binary value is left unread: the next move skips it.
            Assert.True(reader.MoveToNextElement());
            Assert.Equal(2, reader.ElementId);
            Assert.True(reader.MoveToNextContent());
            Assert.Equal(42, reader.ReadContentAsInt32());
            // Reaching element 3 passes over element 5 and its empty binary value.
            Assert.True(reader.MoveToNextElement(3));
            Assert.True(reader.MoveToNextContent());
            byte[] chunk = new byte[2];
            // The 2-byte buffer takes 2 of the 5 bytes; the other 3 stay unread, and the next move
            // skips them.
            Assert.Equal(2, reader.ReadContentAsBytesChunk(ref chunk));
            Assert.True(reader.MoveToNextElement(4));
            Assert.True(reader.MoveToNextContent());
            Assert.Equal(44, reader.ReadContentAsInt32());
            // No element follows 4; the reader meets only the end of element 0.
            Assert.False(reader.MoveToNextElement());

            // Chunks are read until none is left.
            stream.Position = 0;
            // A new reader over the rewound stream starts from the top.
            reader = new ExtensibleBinaryStreamReader(stream);
            Assert.True(reader.MoveToNextElement(3));
            Assert.True(reader.MoveToNextContent());
            int total = 0, read;
            while ((read = reader.ReadContentAsBytesChunk(ref chunk)) > 0) total += read;
            Assert.Equal(5, total);
            Assert.True(reader.MoveToNextElement(4));
            Assert.True(reader.MoveToNextContent());
            Assert.Equal(44, reader.ReadContentAsInt32());
            Assert.False(reader.MoveToNextElement());
        }

        [Fact]
        public void ByteSearchFindsPatterns()
        {
            byte[] text = Encoding.ASCII.GetBytes("hello world, hello");
            BoyerMooreSearch search = new BoyerMooreSearch(text, Encoding.ASCII.GetBytes("world"));
            // "world" starts at index 6.
            Assert.Equal(6, search.IndexOf());
            // A search starting at 7 lies past the only "world", so the result is -1.
            Assert.Equal(-1, search.IndexOf(7));
            // "abab" occurs at index 1 and again, overlapping, at index 3; the first is returned.
            Assert.Equal(1, new BoyerMooreSearch(Encoding.ASCII.GetBytes("aababab"), Encoding.ASCII.GetBytes("abab")).IndexOf());
            // An empty pattern finds nothing.
            Assert.Equal(-1, new BoyerMooreSearch(text, new byte[0]).IndexOf());
        }

        [Fact]
        public void TextLogWriterAppendsBatches()
        {
            string file = Path.GetTempFileName();
            try
            {
                // The header H\n is written once at the top of the file, and each appended line
                // ends in Environment.NewLine.
                TextLogWriter log = new TextLogWriter(file, "H\n");
                log.AppendLine("a");
                log.UpdateLog();
                log.AppendLine("b");
                // The second UpdateLog appends b after a rather than rewriting the file or the
                // header.
                log.UpdateLog();
                Assert.Equal("H\na" + Environment.NewLine + "b" + Environment.NewLine, File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
