using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TorleLix.Evrelix.IO
{
    /// <summary>
    /// Reader that moves forward through a tagged binary stream. Each node begins with a header
    /// byte: the low three bits give the node type, and the five high bits give the data type or,
    /// for an element start, the high bits of its id. After Read stops on a node, the ReadContentAs
    /// method matching DataType reads its value.
    /// </summary>
    public class ExtensibleBinaryStreamReader
        : IDisposable
    {
        /// <summary>
        /// The id byte of the last attribute node read; other nodes leave it unchanged. It is -1 if
        /// the stream ended at that byte.
        /// </summary>
        public virtual int AttributeId
        {
            get
            {
                return _attributeId;
            }
        }

        public virtual Stream BaseStream
        {
            get
            {
                return _inputStream;
            }
        }

        /// <summary>
        /// True from the Read of a non-empty Bytes or ExtensibleBinaryStream value until its chunks
        /// run out or it is read whole or skipped. While it is true, Read and the fixed-size,
        /// string, comment and directive reads throw.
        /// </summary>
        public Boolean CanReadChunk
        {
            get
            {
                return ((_chunkLengthRead != -1) ? true : false);
            }
        }

        /// <summary>
        /// The current stream position while on a Content node, -1 otherwise. Right after Read this
        /// is the value's first byte, after any length prefix; reading the value moves it on.
        /// </summary>
        public virtual Int64 ContentPosition
        {
            get
            {
                if ( _nodeType == ExtensibleBinaryStreamNode.Content )
                {
                    return _inputStream.Position;
                }

                return -1;
            }
        }

        /// <summary>
        /// Byte length of the current value, excluding any length prefix. It is 0 for nodes without
        /// a value, including element starts and ends.
        /// </summary>
        public virtual Int32 DataLength
        {
            get
            {
                return _dataLength;
            }
        }

        public virtual ExtensibleBinaryStreamData DataType
        {
            get
            {
                return _dataType;
            }
        }

        /// <summary>
        /// 0 at the top level. An ElementStart and its ElementEnd share their parent's level, and
        /// the nodes between them are one deeper.
        /// </summary>
        public Int32 Depth
        {
            get
            {
                return _depth;
            }
        }

        /// <summary>
        /// Id of the last ElementStart or ElementEnd read; other nodes leave it unchanged. On an
        /// ElementEnd it comes from the stack of open starts, not from the stream.
        /// </summary>
        public virtual Int32 ElementId
        {
            get
            {
                return _elementId;
            }
        }

        /// <summary>
        /// Unknown after a Read that refused the header or the length prefix.
        /// </summary>
        public virtual ExtensibleBinaryStreamNode NodeType
        {
            get
            {
                return _nodeType;
            }
        }

        private Int32 _attributeId = 0;
        /// <summary>
        /// Sized for the largest fixed-size value read through it, the 24-byte Druid.
        /// Identity.Druid.Length must not exceed this length.
        /// </summary>
        private Byte[] _dataBuffer = new Byte[24];
        /// <summary>
        /// -1 means no chunked read is in progress. Zero or more counts the bytes of the current
        /// value handed out so far.
        /// </summary>
        private Int32 _chunkLengthRead = -1;
        private Int32 _dataLength = 0;
        /// <summary>
        /// Stream position of the current value's first byte, after any length prefix. Skips seek
        /// to this plus _dataLength.
        /// </summary>
        private Int64 _dataPosition = 0;
        private ExtensibleBinaryStreamData _dataType = ExtensibleBinaryStreamData.Empty;
        private Int32 _depth = 0;
        private Int32 _elementId = 0;
        private Stream _inputStream = null;
        private Boolean _isDisposed = false;
        private ExtensibleBinaryStreamNode _nodeType = ExtensibleBinaryStreamNode.Unknown;
        /// <summary>
        /// Ids of the open elements. An ElementEnd takes its id from here.
        /// </summary>
        private Stack<Int32> _nodeStack = new Stack<Int32>();

        /// <summary>
        /// The reader takes the stream over: Close and Dispose close it. Only readability is
        /// checked here. Skipping a value in the MoveTo methods seeks, which the Stream contract
        /// makes throw NotSupportedException on a stream that cannot seek.
        /// </summary>
        public ExtensibleBinaryStreamReader(Stream input)
        {
            if ( input == null )
            {
                throw new ArgumentNullException("input", "Input is null.");
            }
            if ( input.CanRead == false )
            {
                throw new ArgumentException("The stream does not support reading, or the stream is already closed.");
            }

            _inputStream = input;
        }

        /// <summary>
        /// The stream is closed only on the first call. Later calls only rerun Dispose(bool).
        /// </summary>
        public virtual void Close()
        {
            if ( _isDisposed == false )
            {
                _inputStream.Close();
            }

            Dispose(true);
        }

        public void Dispose()
        {
            // Disposing closes the stream, as Close does.
            Close();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Drops the buffer and the element stack, so every reading method checks _isDisposed
        /// first. The properties still return the last node's values.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            _dataBuffer = null;
            _isDisposed = true;
            _nodeStack?.Clear();
            _nodeStack = null;
        }

        /// <summary>
        /// Stops on the next Content node and passes over the values of every other node by
        /// seeking. Element starts and ends passed over still update Depth and the stack. Returns
        /// false at end of stream, on a refused header, or on an IOException.
        /// </summary>
        public virtual Boolean MoveToNextContent()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            try
            {
                // Skip what is left of the current value, whether or not part of it was read.
                if ( _dataLength > 0 )
                {
                    // Cleared first, or the Read below would throw for a byte value left in the
                    // middle of a chunked read. The seek is absolute from _dataPosition, so it
                    // lands right after the value however much of it was read.
                    _chunkLengthRead = -1;
                    _inputStream.Seek(_dataPosition + _dataLength, SeekOrigin.Begin);
                }
                
                Boolean result = false;

                while ( Read() == true )
                {
                    if ( _nodeType == ExtensibleBinaryStreamNode.Content )
                    {
                        result = true;
                        break;
                    }

                    // Nodes without a value already leave the stream at the next header.
                    if ( _dataLength < 1 )
                    {
                        continue;
                    }

                    // A byte value passed over still has _chunkLengthRead at 0. It is cleared
                    // here, or the next Read would throw. After Read the stream sits at the start
                    // of the value, so a relative seek of its length reaches the next header.
                    _chunkLengthRead = -1;
                    _inputStream.Seek(_dataLength, SeekOrigin.Current);
                }

                return result;
            }
            catch ( IOException )
            {
                return false;
            }
        }

        /// <summary>
        /// Stops on the next ElementStart at any depth, including the children of the current
        /// element.
        /// </summary>
        public virtual Boolean MoveToNextElement()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            try
            {
                // Skip what is left of the current value, whether or not part of it was read.
                if ( _dataLength > 0 )
                {
                    _chunkLengthRead = -1;
                    _inputStream.Seek(_dataPosition + _dataLength, SeekOrigin.Begin);
                }

                Boolean result = false;

                while ( Read() == true )
                {
                    if ( _nodeType == ExtensibleBinaryStreamNode.ElementStart )
                    {
                        result = true;
                        break;
                    }

                    if ( _dataLength < 1 )
                    {
                        continue;
                    }

                    _chunkLengthRead = -1;
                    _inputStream.Seek(_dataLength, SeekOrigin.Current);
                }

                return result;
            }
            catch ( IOException )
            {
                return false;
            }
        }

        /// <summary>
        /// The search crosses element boundaries: it stops at the next start with this id wherever
        /// it sits. It returns false only when the stream ends, a node is refused, or an
        /// IOException occurs.
        /// </summary>
        public virtual Boolean MoveToNextElement(Int32 elementId)
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            // Ids have 13 bits, so 8191 is the largest id an ElementStart can hold.
            if ( elementId < 0 ||
                 elementId > 8191 )
            {
                throw new ArgumentOutOfRangeException("elementId", "elementId is negative or greater than 8191.");
            }

            try
            {
                // Skip what is left of the current value, whether or not part of it was read.
                if ( _dataLength > 0 )
                {
                    _chunkLengthRead = -1;
                    _inputStream.Seek(_dataPosition + _dataLength, SeekOrigin.Begin);
                }

                Boolean result = false;

                while ( Read() == true )
                {
                    if ( _nodeType == ExtensibleBinaryStreamNode.ElementStart &&
                         _elementId == elementId )
                    {
                        result = true;
                        break;
                    }

                    if ( _dataLength < 1 )
                    {
                        continue;
                    }

                    _chunkLengthRead = -1;
                    _inputStream.Seek(_dataLength, SeekOrigin.Current);
                }

                return result;
            }
            catch ( IOException )
            {
                return false;
            }
        }

        /// <summary>
        /// Skips only the current value's bytes and does not read the next header. When the node
        /// has no value it returns true without moving. The seek is absolute, so calling it twice,
        /// or after the value was read, ends at the same place.
        /// </summary>
        public virtual Boolean MoveToNextNode()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( _dataLength < 1 )
            {
                return true;
            }

            _chunkLengthRead = -1;

            try
            {
                _inputStream.Seek(_dataPosition + _dataLength, SeekOrigin.Begin);

                return true;
            }
            catch ( IOException )
            {
                return false;
            }
        }

        /// <summary>
        /// Read does not skip a value the caller left unread. It looks for the next header at the
        /// current stream position, so a value must first be read whole, read in chunks to its end,
        /// or passed with MoveToNextNode or a MoveTo method. It returns false at end of stream and
        /// on a header or length prefix it refuses; NodeType is then Unknown.
        /// </summary>
        public virtual Boolean Read()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            // Depth rises on the Read after an ElementStart, not on the start itself, because
            // _nodeType still holds the previous node here. So a start node reports its parent's
            // depth and its children report one more. ElementEnd lowers it again, so an end node
            // reports the same depth as its start.
            if ( _nodeType == ExtensibleBinaryStreamNode.ElementStart )
            {
                _depth++;
            }

            // Cleared before the header byte is read, so an early return leaves none of the
            // previous node's value state behind.
            _chunkLengthRead = -1;
            _dataLength = 0;
            _dataType = ExtensibleBinaryStreamData.Empty;
            _nodeType = ExtensibleBinaryStreamNode.Unknown;

            // Get node info
            _dataBuffer[0] = (Byte)_inputStream.ReadByte();
            // At end of stream ReadByte gives -1, which casts to 255. Its low three bits are 7,
            // outside the node range 1 to 6, so Read returns false there. A zero byte (node type
            // 0) fails the same way.
            _nodeType = (ExtensibleBinaryStreamNode)( _dataBuffer[0] & (Byte)7 );
            _dataType = (ExtensibleBinaryStreamData)( _dataBuffer[0] >> 3 );

            // A start element carries the high bits of its id where other tokens carry the data
            // type, so the data type range applies to the other nodes only.
            if ( (Int32)_nodeType < 1 ||
                 (Int32)_nodeType > 6 ||
                 ( _nodeType != ExtensibleBinaryStreamNode.ElementStart &&
                   (Int32)_dataType > 21 ) )
            {
                _chunkLengthRead = -1;
                _dataLength = 0;
                _dataType = ExtensibleBinaryStreamData.Empty;
                _nodeType = ExtensibleBinaryStreamNode.Unknown;

                return false;
            }

            // The attribute id is one byte and sits between the header and the value, so the
            // value's position is taken after it further down. Later nodes do not clear
            // AttributeId.
            if ( _nodeType == ExtensibleBinaryStreamNode.Attribute )
            {
                _attributeId = _inputStream.ReadByte();
            }

            // Comments and directives must carry one of the length-prefixed data types. Any other
            // data type makes ReadContentDataLength return false.
            if ( _nodeType == ExtensibleBinaryStreamNode.Comment )
            {
                return ReadContentDataLength();
            }

            if ( _nodeType == ExtensibleBinaryStreamNode.Directive )
            {
                return ReadContentDataLength();
            }

            // First 5 bits of element name
            // Last 8 bits of element name
            if ( _nodeType == ExtensibleBinaryStreamNode.ElementStart )
            {
                // Element ids have 13 bits: the header's five high bits become bits 8 to 12, and
                // the next byte supplies bits 0 to 7. High bits 00101 followed by the byte 16 give
                // 5 * 256 + 16 = 1296. The largest possible id is 31 * 256 + 255 = 8191.
                _elementId = (_dataBuffer[0] & (Byte)248) << 5 | _inputStream.ReadByte();
                _nodeStack.Push(_elementId);
                // The bits that looked like a data type were id bits. The reset keeps DataType at
                // Empty for start nodes.
                _dataType = ExtensibleBinaryStreamData.Empty;

                return true;
            }

            // No data
            if ( _nodeType == ExtensibleBinaryStreamNode.ElementEnd )
            {
                // An ElementEnd with no open start makes Stack.Pop throw
                // InvalidOperationException. That is not an IOException, so it also passes through
                // the MoveTo methods.
                _elementId = _nodeStack.Pop();
                _depth--;

                return true;
            }

            // An empty value has no bytes. With a length of 0 nothing is ever skipped, so
            // _dataPosition is left as it was.
            if ( _dataType == ExtensibleBinaryStreamData.Empty )
            {
                _dataLength = 0;

                return true;
            }

            // Where the value starts, so that a skip after a partial read lands after it.
            _dataPosition = _inputStream.Position;

            // Next 1 byte
            if ( _dataType == ExtensibleBinaryStreamData.Boolean ||
                 _dataType == ExtensibleBinaryStreamData.Byte ||
                 _dataType == ExtensibleBinaryStreamData.SByte )
            {
                _dataLength = 1;
                return true;
            }

            // Next 2 bytes
            if ( _dataType == ExtensibleBinaryStreamData.Int16 ||
                 _dataType == ExtensibleBinaryStreamData.UInt16 )
            {
                _dataLength = 2;
                return true;
            }

            // Next 4 bytes
            if ( _dataType == ExtensibleBinaryStreamData.Int32 ||
                 _dataType == ExtensibleBinaryStreamData.Single ||
                 _dataType == ExtensibleBinaryStreamData.UInt32 )
            {
                _dataLength = 4;
                return true;
            }

            // Next 8 bytes
            if ( _dataType == ExtensibleBinaryStreamData.DateTime ||
                 _dataType == ExtensibleBinaryStreamData.Double ||
                 _dataType == ExtensibleBinaryStreamData.Int64 ||
                 _dataType == ExtensibleBinaryStreamData.UInt64 )
            {
                _dataLength = 8;
                return true;
            }

            // Next 16 bytes
            if ( _dataType == ExtensibleBinaryStreamData.Decimal ||
                 _dataType == ExtensibleBinaryStreamData.Guid )
            {
                _dataLength = 16;
                return true;
            }

            // Next 24 bytes
            if ( _dataType == ExtensibleBinaryStreamData.Druid )
            {
                _dataLength = Identity.Druid.Length;
                return true;
            }

            // A non-empty value of these types starts chunked reading at 0. From then on Read
            // throws until the value is read whole, chunked to its end, or skipped by a MoveTo
            // method. CanReadChunk is true meanwhile.
            if ( _dataType == ExtensibleBinaryStreamData.Bytes ||
                 _dataType == ExtensibleBinaryStreamData.BytesShort ||
                 _dataType == ExtensibleBinaryStreamData.ExtensibleBinaryStream ||
                 _dataType == ExtensibleBinaryStreamData.ExtensibleBinaryStreamShort )
            {
                Boolean result = ReadContentDataLength();
                // A value without bytes holds no chunks, so Read may pass over it.
                _chunkLengthRead = ( _dataLength > 0 ) ? 0 : -1;
                return result;
            }

            if ( _dataType == ExtensibleBinaryStreamData.String ||
                 _dataType == ExtensibleBinaryStreamData.StringShort )
            {
                return ReadContentDataLength();
            }

            return false;
        }

        /// <summary>
        /// Decodes all of the value's bytes as UTF-8 in one go; a comment cannot be read in chunks.
        /// </summary>
        public virtual String ReadComment()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( _nodeType != ExtensibleBinaryStreamNode.Comment )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            Byte[] buffer = new Byte[_dataLength];
            _inputStream.Read(buffer, 0, _dataLength);

            return Encoding.UTF8.GetString(buffer);
        }

        /// <summary>
        /// Only the byte 1 reads as true. Zero, any other byte and end of stream (-1) read as
        /// false.
        /// </summary>
        public virtual Boolean ReadContentAsBoolean()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Boolean )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            return (_inputStream.ReadByte() == 1 ? true : false);
        }

        public virtual Byte ReadContentAsByte()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Byte )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            return (Byte)_inputStream.ReadByte();
        }

        /// <summary>
        /// A zero-length value gives null, not an empty array. Clearing the chunk state lets Read
        /// follow.
        /// </summary>
        public virtual Byte[] ReadContentAsBytes()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 ( _dataType != ExtensibleBinaryStreamData.Bytes &&
                   _dataType != ExtensibleBinaryStreamData.BytesShort ) )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            _chunkLengthRead = -1;

            if ( _dataLength == 0 )
            {
                return null;
            }

            Byte[] result = new Byte[_dataLength];

            if ( _inputStream.Read(result, 0, _dataLength) < 0 )
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Returns false and writes nothing for a zero-length value. An output stream that cannot
        /// write raises IOException rather than an argument exception.
        /// </summary>
        public virtual Boolean ReadContentAsBytes(Stream outputStream)
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 ( _dataType != ExtensibleBinaryStreamData.Bytes &&
                   _dataType != ExtensibleBinaryStreamData.BytesShort ) )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( outputStream == null )
            {
                throw new ArgumentNullException("outputStream");
            }

            if ( outputStream.CanWrite == false )
            {
                throw new IOException("Cannot write to outputStream.");
            }

            _chunkLengthRead = -1;

            if ( _dataLength == 0 )
            {
                return false;
            }

            Utility.CopyTo(_inputStream, outputStream, _dataLength);
            
            return true;
        }

        /// <summary>
        /// Hands out the value in pieces of at most buffer.Length bytes. A 10-byte value with a
        /// 4-byte buffer gives 4, 4, 2, then 0. An 8-byte value with a 4-byte buffer gives 4, 4 and
        /// then 0. Only that last call ends the read, and until it is made Read still throws.
        /// </summary>
        public virtual Int32 ReadContentAsBytesChunk(ref Byte[] buffer)
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 ( _dataType != ExtensibleBinaryStreamData.Bytes &&
                   _dataType != ExtensibleBinaryStreamData.BytesShort ) )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( buffer == null )
            {
                throw new ArgumentNullException("buffer");
            }

            if ( buffer.Length < 1 )
            {
                throw new ArgumentException("buffer length is less than one byte.", "buffer");
            }

            // The value has been read to its end, or holds no chunks to read.
            if ( _chunkLengthRead == -1 )
            {
                return 0;
            }

            Int32 result = buffer.Length;

            // Strictly greater: a buffer that takes exactly the remaining bytes leaves the read
            // open. Only the next call, handing out 0 bytes, marks it done.
            if ( result > _dataLength - _chunkLengthRead )
            {
                result = _dataLength - _chunkLengthRead;
                _chunkLengthRead = -1;
            }
            else
            {
                _chunkLengthRead += result;
            }

            if ( result > 0 )
            {
                if ( _inputStream.Read(buffer, 0, result) < 0 )
                {
                    result = -1;
                }
            }

            return result;
        }

        /// <summary>
        /// The eight bytes hold the DateTime.ToBinary form, which keeps the Kind with the ticks.
        /// Byte order follows the host, as in the other integer reads: on a little-endian host byte
        /// 0 is the least significant, on a big-endian host byte 7. So 01 00 00 00 00 00 00 00
        /// gives 1 on a little-endian host.
        /// </summary>
        public virtual DateTime ReadContentAsDateTime()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.DateTime )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 8);

            Int64 value = 0;

            if ( BitConverter.IsLittleEndian == true )
            {
                value =
                      (Int64)_dataBuffer[0] |
                     ((Int64)_dataBuffer[1]  << 8)  |
                     ((Int64)_dataBuffer[2]  << 16) |
                     ((Int64)_dataBuffer[3]  << 24) |
                     ((Int64)_dataBuffer[4]  << 32) |
                     ((Int64)_dataBuffer[5]  << 40) |
                     ((Int64)_dataBuffer[6]  << 48) |
                     ((Int64)_dataBuffer[7]  << 56);
            }
            else
            {
                value =
                      (Int64)_dataBuffer[7] |
                     ((Int64)_dataBuffer[6]  << 8)  |
                     ((Int64)_dataBuffer[5]  << 16) |
                     ((Int64)_dataBuffer[4]  << 24) |
                     ((Int64)_dataBuffer[3]  << 32) |
                     ((Int64)_dataBuffer[2]  << 40) |
                     ((Int64)_dataBuffer[1]  << 48) |
                     ((Int64)_dataBuffer[0]  << 56);
            }

            return DateTime.FromBinary(value);
        }

        /// <summary>
        /// The four words go to the Decimal(Int32[]) constructor in its order: the low, middle and
        /// high parts of the 96-bit integer, then the sign and scale word. That constructor throws
        /// ArgumentException when the last word is not a valid sign and scale.
        /// </summary>
        public virtual Decimal ReadContentAsDecimal()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Decimal )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 16);

            Int32[] bits = new Int32[4];

            if ( BitConverter.IsLittleEndian == true )
            {
                bits[0] = _dataBuffer[0]  | (_dataBuffer[1]  << 8)  | (_dataBuffer[2]  << 16) | (_dataBuffer[3]  << 24);
                bits[1] = _dataBuffer[4]  | (_dataBuffer[5]  << 8)  | (_dataBuffer[6]  << 16) | (_dataBuffer[7]  << 24);
                bits[2] = _dataBuffer[8]  | (_dataBuffer[9]  << 8)  | (_dataBuffer[10] << 16) | (_dataBuffer[11] << 24);
                bits[3] = _dataBuffer[12] | (_dataBuffer[13] << 8)  | (_dataBuffer[14] << 16) | (_dataBuffer[15] << 24);
            }
            else
            {
                bits[0] = _dataBuffer[3]  | (_dataBuffer[2]  << 8)  | (_dataBuffer[1]  << 16) | (_dataBuffer[0]  << 24);
                bits[1] = _dataBuffer[7]  | (_dataBuffer[6]  << 8)  | (_dataBuffer[5]  << 16) | (_dataBuffer[4]  << 24);
                bits[2] = _dataBuffer[11] | (_dataBuffer[10] << 8)  | (_dataBuffer[9]  << 16) | (_dataBuffer[8]  << 24);
                bits[3] = _dataBuffer[15] | (_dataBuffer[14] << 8)  | (_dataBuffer[13] << 16) | (_dataBuffer[12] << 24);
            }

            return new Decimal(bits);
        }

        /// <summary>
        /// The 64 IEEE 754 bits are assembled as an Int64 first, with the same host byte order as
        /// ReadContentAsInt64.
        /// </summary>
        public virtual Double ReadContentAsDouble()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Double )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 8);

            Int64 value = 0;

            if ( BitConverter.IsLittleEndian == true )
            {
                value =
                      (Int64)_dataBuffer[0] |
                     ((Int64)_dataBuffer[1]  << 8)  |
                     ((Int64)_dataBuffer[2]  << 16) |
                     ((Int64)_dataBuffer[3]  << 24) |
                     ((Int64)_dataBuffer[4]  << 32) |
                     ((Int64)_dataBuffer[5]  << 40) |
                     ((Int64)_dataBuffer[6]  << 48) |
                     ((Int64)_dataBuffer[7]  << 56);
            }
            else
            {
                value =
                      (Int64)_dataBuffer[7] |
                     ((Int64)_dataBuffer[6]  << 8)  |
                     ((Int64)_dataBuffer[5]  << 16) |
                     ((Int64)_dataBuffer[4]  << 24) |
                     ((Int64)_dataBuffer[3]  << 32) |
                     ((Int64)_dataBuffer[2]  << 40) |
                     ((Int64)_dataBuffer[1]  << 48) |
                     ((Int64)_dataBuffer[0]  << 56);
            }

            return BitConverter.Int64BitsToDouble(value);
        }

        public virtual Identity.Druid ReadContentAsDruid()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Druid )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, Identity.Druid.Length);

            return new Identity.Druid(_dataBuffer);
        }

        public virtual Byte[] ReadContentAsExtensibleBinary()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 ( _dataType != ExtensibleBinaryStreamData.ExtensibleBinaryStream &&
                   _dataType != ExtensibleBinaryStreamData.ExtensibleBinaryStreamShort ) )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            _chunkLengthRead = -1;

            if ( _dataLength == 0 )
            {
                return null;
            }

            Byte[] result = new Byte[_dataLength];

            if ( _inputStream.Read(result, 0, _dataLength) < 0 )
            {
                return null;
            }

            return result;
        }

        public virtual Boolean ReadContentAsExtensibleBinary(Stream outputStream)
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 ( _dataType != ExtensibleBinaryStreamData.ExtensibleBinaryStream &&
                   _dataType != ExtensibleBinaryStreamData.ExtensibleBinaryStreamShort ) )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( outputStream == null )
            {
                throw new ArgumentNullException("outputStream");
            }

            if ( outputStream.CanWrite == false )
            {
                throw new IOException("Cannot write to outputStream.");
            }

            _chunkLengthRead = -1;

            if ( _dataLength == 0 )
            {
                return false;
            }

            Utility.CopyTo(_inputStream, outputStream, _dataLength);
            
            return true;
        }

        /// <summary>
        /// Same rules as ReadContentAsBytesChunk. A buffer that exactly fits the remainder needs
        /// one more call returning 0 before Read may follow.
        /// </summary>
        public virtual Int32 ReadContentAsExtensibleBinaryChunk(ref Byte[] buffer)
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 ( _dataType != ExtensibleBinaryStreamData.ExtensibleBinaryStream &&
                   _dataType != ExtensibleBinaryStreamData.ExtensibleBinaryStreamShort ) )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( buffer == null )
            {
                throw new ArgumentNullException("buffer");
            }

            if ( buffer.Length < 1 )
            {
                throw new ArgumentException("buffer length is less than one byte.", "buffer");
            }

            // The value has been read to its end, or holds no chunks to read.
            if ( _chunkLengthRead == -1 )
            {
                return 0;
            }

            Int32 result = buffer.Length;

            if ( result > _dataLength - _chunkLengthRead )
            {
                result = _dataLength - _chunkLengthRead;
                _chunkLengthRead = -1;
            }
            else
            {
                _chunkLengthRead += result;
            }

            if ( result > 0 )
            {
                if ( _inputStream.Read(buffer, 0, result) < 0 )
                {
                    result = -1;
                }
            }

            return result;
        }

        /// <summary>
        /// The 16 bytes follow the layout of Guid's byte-array constructor, as Guid.ToByteArray
        /// produces it, in which the first three fields are little-endian.
        /// </summary>
        public virtual Guid ReadContentAsGuid()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Guid )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            Byte[] buffer = new Byte[16];

            _inputStream.Read(buffer, 0, 16);

            return new Guid(buffer);
        }

        public virtual Int16 ReadContentAsInt16()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Int16 )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 2);

            if ( BitConverter.IsLittleEndian == true )
            {
                return (Int16)(_dataBuffer[0] |
                              (_dataBuffer[1] << 8));
            }

            return (Int16)(_dataBuffer[1] |
                          (_dataBuffer[0] << 8));
        }

        public virtual Int32 ReadContentAsInt32()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Int32 )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 4);

            if ( BitConverter.IsLittleEndian == true )
            {
                return _dataBuffer[0] |
                      (_dataBuffer[1] << 8)  |
                      (_dataBuffer[2] << 16) |
                      (_dataBuffer[3] << 24);
            }

            return _dataBuffer[3] |
                  (_dataBuffer[2] << 8)  |
                  (_dataBuffer[1] << 16) |
                  (_dataBuffer[0] << 24);
        }

        public virtual Int64 ReadContentAsInt64()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Int64 )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 8);

            if ( BitConverter.IsLittleEndian == true )
            {
                return (Int64)_dataBuffer[0] |
                      ((Int64)_dataBuffer[1]  << 8)  |
                      ((Int64)_dataBuffer[2]  << 16) |
                      ((Int64)_dataBuffer[3]  << 24) |
                      ((Int64)_dataBuffer[4]  << 32) |
                      ((Int64)_dataBuffer[5]  << 40) |
                      ((Int64)_dataBuffer[6]  << 48) |
                      ((Int64)_dataBuffer[7]  << 56);
            }

            return (Int64)_dataBuffer[7] |
                  ((Int64)_dataBuffer[6]  << 8)  |
                  ((Int64)_dataBuffer[5]  << 16) |
                  ((Int64)_dataBuffer[4]  << 24) |
                  ((Int64)_dataBuffer[3]  << 32) |
                  ((Int64)_dataBuffer[2]  << 40) |
                  ((Int64)_dataBuffer[1]  << 48) |
                  ((Int64)_dataBuffer[0]  << 56);
        }

        [CLSCompliant(false)]
        public virtual SByte ReadContentAsSByte()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.SByte )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            return (SByte)_inputStream.ReadByte();
        }

        public virtual Double ReadContentAsSingle()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.Single )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 4);

            if ( BitConverter.IsLittleEndian == false )
            {
                Byte swap = _dataBuffer[0];

                _dataBuffer[0] = _dataBuffer[3];
                _dataBuffer[3] = swap;

                swap = _dataBuffer[1];

                _dataBuffer[1] = _dataBuffer[2];
                _dataBuffer[2] = swap;
            }

            return BitConverter.ToSingle(_dataBuffer, 0);
        }

        /// <summary>
        /// Decoded as UTF-8. A zero-length value gives String.Empty, unlike the byte reads, which
        /// give null.
        /// </summary>
        public virtual String ReadContentAsString()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 ( _dataType != ExtensibleBinaryStreamData.String &&
                   _dataType != ExtensibleBinaryStreamData.StringShort ) )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            if ( _dataLength == 0 )
            {
                return String.Empty;
            }

            Byte[] value = new Byte[_dataLength];

            _inputStream.Read(value, 0, _dataLength);

            return Encoding.UTF8.GetString(value);
        }

        [CLSCompliant(false)]
        public virtual UInt16 ReadContentAsUInt16()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.UInt16 )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 2);

            if ( BitConverter.IsLittleEndian == true )
            {
                return (UInt16)(_dataBuffer[0] |
                               (_dataBuffer[1] << 8));
            }

            return (UInt16)(_dataBuffer[1] |
                           (_dataBuffer[0] << 8));
        }

        [CLSCompliant(false)]
        public virtual UInt32 ReadContentAsUInt32()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.UInt32 )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 4);

            if ( BitConverter.IsLittleEndian == true )
            {
                return _dataBuffer[0] |
                      ((UInt32)_dataBuffer[1] << 8)  |
                      ((UInt32)_dataBuffer[2] << 16) |
                      ((UInt32)_dataBuffer[3] << 24);
            }

            return _dataBuffer[3] |
                  ((UInt32)_dataBuffer[2] << 8)  |
                  ((UInt32)_dataBuffer[1] << 16) |
                  ((UInt32)_dataBuffer[0] << 24);
        }

        [CLSCompliant(false)]
        public virtual UInt64 ReadContentAsUInt64()
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( ( _nodeType != ExtensibleBinaryStreamNode.Content && _nodeType != ExtensibleBinaryStreamNode.Attribute ) ||
                 _dataType != ExtensibleBinaryStreamData.UInt64 )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            _inputStream.Read(_dataBuffer, 0, 8);

            if ( BitConverter.IsLittleEndian == true )
            {
                return (UInt64)_dataBuffer[0]        |
                      ((UInt64)_dataBuffer[1] << 8)  |
                      ((UInt64)_dataBuffer[2] << 16) |
                      ((UInt64)_dataBuffer[3] << 24) |
                      ((UInt64)_dataBuffer[4] << 32) |
                      ((UInt64)_dataBuffer[5] << 40) |
                      ((UInt64)_dataBuffer[6] << 48) |
                      ((UInt64)_dataBuffer[7] << 56);
            }

            return (UInt64)_dataBuffer[7]        |
                  ((UInt64)_dataBuffer[6] << 8)  |
                  ((UInt64)_dataBuffer[5] << 16) |
                  ((UInt64)_dataBuffer[4] << 24) |
                  ((UInt64)_dataBuffer[3] << 32) |
                  ((UInt64)_dataBuffer[2] << 40) |
                  ((UInt64)_dataBuffer[1] << 48) |
                  ((UInt64)_dataBuffer[0] << 56);
        }

        /// <summary>
        /// Reads the length prefix of a variable-length value and records where the value's bytes
        /// start. Short types use one byte (0 to 255); the others use four bytes in host byte
        /// order. On a missing or refused prefix the node becomes Unknown and false is returned.
        /// </summary>
        private Boolean ReadContentDataLength()
        {
            // Next 1 byte
            if ( _dataType == ExtensibleBinaryStreamData.BytesShort ||
                 _dataType == ExtensibleBinaryStreamData.ExtensibleBinaryStreamShort ||
                 _dataType == ExtensibleBinaryStreamData.StringShort )
            {
                // ReadByte gives -1 at end of stream, which the check below turns into a failed
                // read.
                _dataLength = _inputStream.ReadByte();
                _dataPosition = _inputStream.Position;

                if ( _dataLength != -1 )
                {
                    return true;
                }

                _chunkLengthRead = -1;
                _dataLength = 0;
                _dataType = ExtensibleBinaryStreamData.Empty;
                _nodeType = ExtensibleBinaryStreamNode.Unknown;

                return false;
            }

            // Next 4 bytes
            if ( _dataType == ExtensibleBinaryStreamData.Bytes ||
                 _dataType == ExtensibleBinaryStreamData.ExtensibleBinaryStream ||
                 _dataType == ExtensibleBinaryStreamData.String )
            {
                if ( _inputStream.Read(_dataBuffer, 0, 4) == 4 )
                {
                    // Taken before the length is checked. On failure _dataLength becomes 0, so no
                    // skip ever uses this position.
                    _dataPosition = _inputStream.Position;

                    if ( BitConverter.IsLittleEndian == true )
                    {
                        _dataLength = _dataBuffer[0] |
                                     (_dataBuffer[1] << 8)  |
                                     (_dataBuffer[2] << 16) |
                                     (_dataBuffer[3] << 24);
                    }
                    else
                    {
                        _dataLength = _dataBuffer[3] |
                                     (_dataBuffer[2] << 8)  |
                                     (_dataBuffer[1] << 16) |
                                     (_dataBuffer[0] << 24);
                    }

                    // With the bytes 10 00 00 00 on a little-endian host the length is 16; FF FF
                    // FF FF gives -1 and is refused. A stream that cannot seek has no Length to
                    // compare against, so its length is accepted as read.
                    if ( _dataLength >= 0 &&
                         ( _inputStream.CanSeek == false ||
                           _dataLength <= _inputStream.Length - _inputStream.Position ) )
                    {
                        return true;
                    }
                }

                _chunkLengthRead = -1;
                _dataLength = 0;
                _dataType = ExtensibleBinaryStreamData.Empty;
                _nodeType = ExtensibleBinaryStreamNode.Unknown;

                return false;
            }

            return false;
        }

        /// <summary>
        /// The value is split at its first newline byte: the target comes before it and the
        /// instructions after it, each decoded as UTF-8. The bytes of "a\nb c" give the target "a"
        /// and the instructions "b c". Without a newline both stay empty. A newline byte never
        /// occurs inside a multi-byte UTF-8 sequence, so splitting before decoding keeps characters
        /// whole.
        /// </summary>
        public virtual void ReadDirective(out String target, out String instructions)
        {
            if ( _isDisposed == true )
            {
                throw new ObjectDisposedException("ExtensibleBinaryStreamReader");
            }

            if ( _nodeType != ExtensibleBinaryStreamNode.Directive )
            {
                throw new ArgumentException("Attempted to read the wrong data type.");
            }

            if ( _chunkLengthRead != -1 )
            {
                throw new InvalidOperationException("Method cannot be called while content byte chunks are being read.");
            }

            target = String.Empty;
            instructions = String.Empty;

            Byte[] value = new Byte[_dataLength];

            _inputStream.Read(value, 0, _dataLength);

            for ( Int32 index = 0; index < value.Length; ++index )
            {
                if ( value[index] == '\n' )
                {
                    target = Encoding.UTF8.GetString(value, 0, index);
                    instructions = Encoding.UTF8.GetString(value, index + 1, value.Length - index - 1);

                    break;
                }
            }
        }
    }
}
