namespace TorleLix.Evrelix.IO {

  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  using TorleLix.Evrelix.Identity;

  /// <summary>Implements a writer to write Extensible Binary Extensible Markup Language files.</summary>
  public class ExtensibleBinaryStreamWriter: IDisposable {

    /// <summary>
    /// This is a shared scratch buffer for every token header and fixed-size value. It has 26 bytes
    /// because the largest record, a Druid attribute, is one token byte, one id byte and 24 value
    /// bytes. Any new fixed-size record longer than that needs a bigger buffer. Because the buffer
    /// is shared, the writer must not be used from more than one thread at once.
    /// </summary>
    private byte[] _dataBuffer = new byte[26];
    /// <summary>
    /// This is the current element nesting depth. WriteStartElement raises it, WriteEndElement
    /// lowers it, and WriteEndElement refuses to go below zero.
    /// </summary>
    private int _elements = 0;
    private bool _isDisposed = false;
    private Stream _outputStream = null;
    /// <summary>
    /// This is the kind of the last node written, and CanWriteNode reads it to accept or reject the
    /// next node. Unknown means no element has been started yet. Comments and directives never
    /// change it, so they are invisible to the ordering rules.
    /// </summary>
    private ExtensibleBinaryStreamNode _previousNode = ExtensibleBinaryStreamNode.Unknown;

    /// <summary>Initialises a new instance of the ExtensibleBinaryStreamWriter class.</summary>
    /// <param name="output">The stream to which the Extensible Binary Extensible Markup Language data is written.</param>
    /// <exception cref="System.ArgumentNullException">output is null.</exception>
    /// <exception cref="System.ArgumentException">The stream does not support writing, or the stream is already closed.</exception>
    public ExtensibleBinaryStreamWriter(Stream output) {
      if (output == null) throw new ArgumentNullException("output", "output is null.");
      if (!output.CanWrite) throw new ArgumentException("The stream does not support writing, or the stream is already closed.");
      _outputStream = output;
    }

    /// <summary>Gets the underlying stream to which the Extensible Binary Extensible Markup Language data is written.</summary>
    public virtual Stream BaseStream {
      get { return _outputStream; }
    }

    /// <summary>Determines whether an Extensible Binary Extensible Markup Language stream node can be written to the current location in the stream.</summary>
    /// <param name="node">The Extensible Binary Extensible Markup Language stream node to test.</param>
    /// <returns>true if node can be written to the current location in the stream, otherwise false.</returns>
    public bool CanWriteNode(ExtensibleBinaryStreamNode node) {
      // comments and processing directives can be written anywhere
      if ((node == ExtensibleBinaryStreamNode.Comment) || (node == ExtensibleBinaryStreamNode.Directive)) return true; // In all locations
      // must have a start element node before an attribute or content node can be written
      if ((_previousNode == ExtensibleBinaryStreamNode.Unknown) && (node != ExtensibleBinaryStreamNode.ElementStart)) return false; // Outside the root element
      // an attribute node cannot be written after a content or end element node
      if ((node == ExtensibleBinaryStreamNode.Attribute) && ((_previousNode != ExtensibleBinaryStreamNode.Attribute) && (_previousNode != ExtensibleBinaryStreamNode.ElementStart))) return false; // After a content node or an end element node
      // a content node cannot be written after an end element node
      if ((node == ExtensibleBinaryStreamNode.Content) && (_previousNode == ExtensibleBinaryStreamNode.ElementEnd)) return false; // After an end element node
      // Every other combination is allowed, including a start element after an end element and
      // content after content.
      return true;
    }

    /// <summary>Flushes any Extensible Binary Extensible Markup Language data in the buffers, closes the stream and releases the resources held by the current instance of the Extensible Binary Extensible Markup Language stream writer.</summary>
    /// <exception cref="System.IOException">An I/O error occurs.</exception>
    public virtual void Close() {
      // The stream is flushed and closed only on the first call. Later calls skip the stream and
      // only run Dispose(bool) again, which leaves the disposed flag set.
      if (!_isDisposed) {
        // Flushing before Close makes buffered bytes reach the target even for streams whose Close
        // does not flush.
        _outputStream.Flush();
        _outputStream.Close();
      }
      // This runs even when the writer is already disposed, so Close can be called more than once
      // without throwing.
      Dispose(true);
    }

    /// <summary>Flushes any buffers, closes the stream and releases the resources held by the current instance of the Extensible Binary Extensible Markup Language stream writer.</summary>
    public void Dispose() {
      // Dispose goes through Close, so disposing the writer also closes the stream it was given.
      // The caller does not keep ownership of that stream.
      Close();
      // The class declares no finalizer, so this call only matters for derived classes that add
      // one.
      GC.SuppressFinalize(this);
    }

    /// <summary>Actually does the closing of the writer.</summary>
    protected virtual void Dispose(bool disposing) {
      // Releasing the scratch buffer means that any write slipping past the disposed check would
      // fail with a null reference instead of writing stale bytes.
      _dataBuffer = null;
      // Every public write checks this flag first and throws ObjectDisposedException once it is
      // set.
      _isDisposed = true;
    }

    /// <summary>Flushes any Extensible Binary Extensible Markup Language data in the buffers and causes the buffer to write to the output stream.</summary>
    public virtual void Flush() {
      // Flush is a silent no-op after disposal instead of throwing, because the stream has already
      // been flushed and closed by then.
      if (!_isDisposed) {
        _outputStream.Flush();
      }
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of true.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      // The true value is carried by the token itself, so this record has no value byte and is
      // only two bytes long: the token and the id.
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BooleanTrueAttribute;
      _dataBuffer[1] = nodeId;
      _outputStream.Write(_dataBuffer, 0, 2);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified Boolean value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The Boolean value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, bool value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BooleanAttribute;
      _dataBuffer[1] = nodeId;
      // This stores the Boolean as one byte, 1 or 0, unlike the value-less true-attribute form.
      _dataBuffer[2] = value ? (byte)1 : (byte)0;
      _outputStream.Write(_dataBuffer, 0, 3);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified ElementTypeCode value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The ElementTypeCode value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, byte value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.ElementTypeCodeAttribute;
      _dataBuffer[1] = nodeId;
      _dataBuffer[2] = value;
      _outputStream.Write(_dataBuffer, 0, 3);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified binary data.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="buffer">The array containing binary data.</param>
    /// <param name="offset">The zero-based byte offset in buffer from which to begin copying.</param>
    /// <param name="count">The maximum number of elements to write.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">buffer is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">offset is negative, or count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The buffer length minus offset is less than count.</exception>
    /// <exception cref="System.InvalidOperationException">An attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, byte[] buffer, int offset, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (buffer == null) throw new ArgumentNullException("buffer");
      if (offset < 0) throw new ArgumentOutOfRangeException("offset", "offset is negative.");
      // Zero-length binary values are rejected, so the short form never carries a length of 0.
      if (count < 1) throw new ArgumentOutOfRangeException("count", "count is zero or negative.");
      // The check is written as Length minus offset so that offset plus count cannot overflow. An
      // offset past the end makes the left side negative, and the check then fails.
      if ((buffer.Length - offset) < count) throw new ArgumentException("The buffer length minus offset is less than count.", "index");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      // Binary values of up to 255 bytes take a one-byte length. Longer ones switch to the 32-bit
      // length token. For example, 200 bytes produce a three-byte header (token, id, 0xC8), while
      // 300 bytes produce a six-byte header with length bytes 2C 01 00 00.
      if (count <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryAttribute8;
        _dataBuffer[1] = nodeId;
        _dataBuffer[2] = (byte)count;
        _outputStream.Write(_dataBuffer, 0, 3);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryAttribute32;
        _dataBuffer[1] = nodeId;
        // Both branches put the least significant byte first in the buffer, so the stream is
        // always little-endian. The branch on the host byte order only changes which source byte
        // goes where, and the explicit shifts already give the same layout either way.
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[2] = (byte)count;
          _dataBuffer[3] = (byte)(count >> 8);
          _dataBuffer[4] = (byte)(count >> 16);
          _dataBuffer[5] = (byte)(count >> 24);
        } else {
          _dataBuffer[5] = (byte)count;
          _dataBuffer[4] = (byte)(count >> 8);
          _dataBuffer[3] = (byte)(count >> 16);
          _dataBuffer[2] = (byte)(count >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 6);
      }
      // The payload follows the header immediately, with no terminator. A reader depends only on
      // the length written above.
      _outputStream.Write(buffer, offset, count);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified binary data.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="stream">The stream to read from.</param>
    /// <param name="count">The maximum number of bytes to read.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">stream is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The stream stream position plus count is greater than the stream length.</exception>
    /// <exception cref="System.InvalidOperationException">An attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, Stream stream, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (stream == null) throw new ArgumentNullException("stream");
      if (count < 1) throw new ArgumentOutOfRangeException("count", "count is zero or negative.");
      // The source stream must be able to seek, because Position and Length are read here. A
      // stream that cannot seek fails at this point, before anything is written.
      if ((stream.Position + count) > stream.Length) throw new ArgumentException("The stream stream position plus count is greater than the stream length.");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      if (count <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryAttribute8;
        _dataBuffer[1] = nodeId;
        _dataBuffer[2] = (byte)count;
        _outputStream.Write(_dataBuffer, 0, 3);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryAttribute32;
        _dataBuffer[1] = nodeId;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[2] = (byte)count;
          _dataBuffer[3] = (byte)(count >> 8);
          _dataBuffer[4] = (byte)(count >> 16);
          _dataBuffer[5] = (byte)(count >> 24);
        } else {
          _dataBuffer[5] = (byte)count;
          _dataBuffer[4] = (byte)(count >> 8);
          _dataBuffer[3] = (byte)(count >> 16);
          _dataBuffer[2] = (byte)(count >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 6);
      }
      // The header has already been written with the promised count. If the copy delivers fewer
      // bytes or throws, the output holds a header whose length does not match its payload.
      Utility.CopyTo(stream, _outputStream, count);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.DateTime value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.DateTime value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, DateTime value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DateTimeAttribute;
      _dataBuffer[1] = nodeId;
      // ToBinary keeps the DateTime Kind together with the ticks in one 64-bit value, so a reader
      // can restore the value with DateTime.FromBinary.
      long v = value.ToBinary();
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(v);
        _dataBuffer[3] = (byte)(v >> 8);
        _dataBuffer[4] = (byte)(v >> 16);
        _dataBuffer[5] = (byte)(v >> 24);
        _dataBuffer[6] = (byte)(v >> 32);
        _dataBuffer[7] = (byte)(v >> 40);
        _dataBuffer[8] = (byte)(v >> 48);
        _dataBuffer[9] = (byte)(v >> 56);
      } else {
        _dataBuffer[9] = (byte)(v);
        _dataBuffer[8] = (byte)(v >> 8);
        _dataBuffer[7] = (byte)(v >> 16);
        _dataBuffer[6] = (byte)(v >> 24);
        _dataBuffer[5] = (byte)(v >> 32);
        _dataBuffer[4] = (byte)(v >> 40);
        _dataBuffer[3] = (byte)(v >> 48);
        _dataBuffer[2] = (byte)(v >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 10);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.Decimal value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.Decimal value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, decimal value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DecimalAttribute;
      _dataBuffer[1] = nodeId;
      // GetBits returns four ints: the 96-bit integer in words 0 to 2, then the scale and sign in
      // word 3. Each word is written as four little-endian bytes, so the value takes 16 bytes in
      // buffer positions 2 to 17.
      int[] bits = Decimal.GetBits(value);
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)bits[0];
        _dataBuffer[3] = (byte)(bits[0] >> 8);
        _dataBuffer[4] = (byte)(bits[0] >> 16);
        _dataBuffer[5] = (byte)(bits[0] >> 24);
        _dataBuffer[6] = (byte)bits[1];
        _dataBuffer[7] = (byte)(bits[1] >> 8);
        _dataBuffer[8] = (byte)(bits[1] >> 16);
        _dataBuffer[9] = (byte)(bits[1] >> 24);
        _dataBuffer[10] = (byte)bits[2];
        _dataBuffer[11] = (byte)(bits[2] >> 8);
        _dataBuffer[12] = (byte)(bits[2] >> 16);
        _dataBuffer[13] = (byte)(bits[2] >> 24);
        _dataBuffer[14] = (byte)bits[3];
        _dataBuffer[15] = (byte)(bits[3] >> 8);
        _dataBuffer[16] = (byte)(bits[3] >> 16);
        _dataBuffer[17] = (byte)(bits[3] >> 24);
      } else {
        _dataBuffer[5] = (byte)bits[0];
        _dataBuffer[4] = (byte)(bits[0] >> 8);
        _dataBuffer[3] = (byte)(bits[0] >> 16);
        _dataBuffer[2] = (byte)(bits[0] >> 24);
        _dataBuffer[9] = (byte)bits[1];
        _dataBuffer[8] = (byte)(bits[1] >> 8);
        _dataBuffer[7] = (byte)(bits[1] >> 16);
        _dataBuffer[6] = (byte)(bits[1] >> 24);
        _dataBuffer[13] = (byte)bits[2];
        _dataBuffer[12] = (byte)(bits[2] >> 8);
        _dataBuffer[11] = (byte)(bits[2] >> 16);
        _dataBuffer[10] = (byte)(bits[2] >> 24);
        _dataBuffer[17] = (byte)bits[3];
        _dataBuffer[16] = (byte)(bits[3] >> 8);
        _dataBuffer[15] = (byte)(bits[3] >> 16);
        _dataBuffer[14] = (byte)(bits[3] >> 24);
      }
      _outputStream.Write(_dataBuffer, 0, 18);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.Double value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.Double value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, double value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DoubleAttribute;
      _dataBuffer[1] = nodeId;
      // The double is written by its raw IEEE bit pattern, so NaN payloads and negative zero
      // survive unchanged.
      long v = BitConverter.DoubleToInt64Bits(value);
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(v);
        _dataBuffer[3] = (byte)(v >> 8);
        _dataBuffer[4] = (byte)(v >> 16);
        _dataBuffer[5] = (byte)(v >> 24);
        _dataBuffer[6] = (byte)(v >> 32);
        _dataBuffer[7] = (byte)(v >> 40);
        _dataBuffer[8] = (byte)(v >> 48);
        _dataBuffer[9] = (byte)(v >> 56);
      } else {
        _dataBuffer[9] = (byte)(v);
        _dataBuffer[8] = (byte)(v >> 8);
        _dataBuffer[7] = (byte)(v >> 16);
        _dataBuffer[6] = (byte)(v >> 24);
        _dataBuffer[5] = (byte)(v >> 32);
        _dataBuffer[4] = (byte)(v >> 40);
        _dataBuffer[3] = (byte)(v >> 48);
        _dataBuffer[2] = (byte)(v >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 10);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified Druid value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The Druid value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">value is null.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, Druid value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      // The null check comes before the order check, so a null value throws ArgumentNullException
      // even where an attribute would also be out of place.
      if (value == null) throw new ArgumentNullException("value");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DruidAttribute;
      _dataBuffer[1] = nodeId;
      // Druid.CopyTo is expected to fill 24 bytes starting at offset 2. The write below always
      // sends 26 bytes no matter how many were copied.
      value.CopyTo(_dataBuffer, 2);
      _outputStream.Write(_dataBuffer, 0, 26);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.Guid value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.Guid value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, Guid value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.GuidAttribute;
      _dataBuffer[1] = nodeId;
      // Guid.ToByteArray gives 16 bytes in the layout defined by the framework, which keeps mixed
      // byte order in its first fields. A reader must rebuild the value with the matching Guid
      // byte constructor.
      value.ToByteArray().CopyTo(_dataBuffer, 2);
      _outputStream.Write(_dataBuffer, 0, 18);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.Int16 value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.Int16 value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, short value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Int16Attribute;
      _dataBuffer[1] = nodeId;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
      } else {
        _dataBuffer[3] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
      }
      _outputStream.Write(_dataBuffer, 0, 4);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.Int32 value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.Int32 value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, int value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Int32Attribute;
      _dataBuffer[1] = nodeId;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
        _dataBuffer[4] = (byte)(value >> 16);
        _dataBuffer[5] = (byte)(value >> 24);
      } else {
        _dataBuffer[5] = (byte)(value);
        _dataBuffer[4] = (byte)(value >> 8);
        _dataBuffer[3] = (byte)(value >> 16);
        _dataBuffer[2] = (byte)(value >> 24);
      }
      _outputStream.Write(_dataBuffer, 0, 6);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.Int64 value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.Int64 value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, long value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Int64Attribute;
      _dataBuffer[1] = nodeId;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
        _dataBuffer[4] = (byte)(value >> 16);
        _dataBuffer[5] = (byte)(value >> 24);
        _dataBuffer[6] = (byte)(value >> 32);
        _dataBuffer[7] = (byte)(value >> 40);
        _dataBuffer[8] = (byte)(value >> 48);
        _dataBuffer[9] = (byte)(value >> 56);
      } else {
        _dataBuffer[9] = (byte)(value);
        _dataBuffer[8] = (byte)(value >> 8);
        _dataBuffer[7] = (byte)(value >> 16);
        _dataBuffer[6] = (byte)(value >> 24);
        _dataBuffer[5] = (byte)(value >> 32);
        _dataBuffer[4] = (byte)(value >> 40);
        _dataBuffer[3] = (byte)(value >> 48);
        _dataBuffer[2] = (byte)(value >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 10);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.SByte value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.SByte value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteAttribute(byte nodeId, sbyte value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.SByteAttribute;
      _dataBuffer[1] = nodeId;
      // The cast keeps the two's-complement bit pattern, so -1 is stored as 0xFF.
      _dataBuffer[2] = (byte)value;
      _outputStream.Write(_dataBuffer, 0, 3);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.Single value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.Single value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, float value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.SingleAttribute;
      _dataBuffer[1] = nodeId;
      // GetBytes returns the bytes in host order. Reversing them on big-endian hosts keeps the
      // stored single little-endian.
      byte[] bytes = BitConverter.GetBytes(value);
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = bytes[0];
        _dataBuffer[3] = bytes[1];
        _dataBuffer[4] = bytes[2];
        _dataBuffer[5] = bytes[3];
      } else {
        _dataBuffer[5] = bytes[0];
        _dataBuffer[4] = bytes[1];
        _dataBuffer[3] = bytes[2];
        _dataBuffer[2] = bytes[3];
      }
      _outputStream.Write(_dataBuffer, 0, 6);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.String value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.String value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    public virtual void WriteAttribute(byte nodeId, string value) {
      // Unlike comments and directives, this accepts an empty string. It is written as a
      // short-form record with length 0.
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      // The length prefix counts UTF-8 bytes, not characters. For example, a string of 200
      // two-byte characters is 400 bytes and takes the 32-bit form. A null value makes GetBytes
      // throw, and an empty string writes a zero length with no payload.
      byte[] bytes = Encoding.UTF8.GetBytes(value);
      if (bytes.Length <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.StringAttribute8;
        _dataBuffer[1] = nodeId;
        _dataBuffer[2] = (byte)bytes.Length;
        _outputStream.Write(_dataBuffer, 0, 3);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.StringAttribute32;
        _dataBuffer[1] = nodeId;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[2] = (byte)(bytes.Length);
          _dataBuffer[3] = (byte)(bytes.Length >> 8);
          _dataBuffer[4] = (byte)(bytes.Length >> 16);
          _dataBuffer[5] = (byte)(bytes.Length >> 24);
        } else {
          _dataBuffer[5] = (byte)(bytes.Length);
          _dataBuffer[4] = (byte)(bytes.Length >> 8);
          _dataBuffer[3] = (byte)(bytes.Length >> 16);
          _dataBuffer[2] = (byte)(bytes.Length >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 6);
      }
      _outputStream.Write(bytes, 0, bytes.Length);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.UInt16 value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.UInt16 value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteAttribute(byte nodeId, ushort value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.UInt16Attribute;
      _dataBuffer[1] = nodeId;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
      } else {
        _dataBuffer[3] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
      }
      _outputStream.Write(_dataBuffer, 0, 4);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.UInt32 value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.UInt32 value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteAttribute(byte nodeId, uint value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.UInt32Attribute;
      _dataBuffer[1] = nodeId;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
        _dataBuffer[4] = (byte)(value >> 16);
        _dataBuffer[5] = (byte)(value >> 24);
      } else {
        _dataBuffer[5] = (byte)(value);
        _dataBuffer[4] = (byte)(value >> 8);
        _dataBuffer[3] = (byte)(value >> 16);
        _dataBuffer[2] = (byte)(value >> 24);
      }
      _outputStream.Write(_dataBuffer, 0, 6);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an attribute node to the Extensible Binary Extensible Markup Language stream with a value of the specified System.UInt64 value.</summary>
    /// <param name="nodeId">The name for the attribute expressed as an elementId.</param>
    /// <param name="value">The System.UInt64 value of the attribute.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteAttribute(byte nodeId, ulong value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Attribute)) throw new InvalidOperationException("Attribute node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.UInt64Attribute;
      _dataBuffer[1] = nodeId;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
        _dataBuffer[4] = (byte)(value >> 16);
        _dataBuffer[5] = (byte)(value >> 24);
        _dataBuffer[6] = (byte)(value >> 32);
        _dataBuffer[7] = (byte)(value >> 40);
        _dataBuffer[8] = (byte)(value >> 48);
        _dataBuffer[9] = (byte)(value >> 56);
      } else {
        _dataBuffer[9] = (byte)(value);
        _dataBuffer[8] = (byte)(value >> 8);
        _dataBuffer[7] = (byte)(value >> 16);
        _dataBuffer[6] = (byte)(value >> 24);
        _dataBuffer[5] = (byte)(value >> 32);
        _dataBuffer[4] = (byte)(value >> 40);
        _dataBuffer[3] = (byte)(value >> 48);
        _dataBuffer[2] = (byte)(value >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 10);
      _previousNode = ExtensibleBinaryStreamNode.Attribute;
    }

    /// <summary>Writes an Extensible Binary Extensible Markup Language comment with the specified text.</summary>
    /// <param name="text">The text to write inside a comment.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentException">text is null or empty.</exception>
    public virtual void WriteComment(string text) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      // Empty comments are rejected, so a comment record always carries at least one byte of text.
      if (string.IsNullOrEmpty(text)) throw new ArgumentException("text is null or empty.");
      byte[] bytes = Encoding.UTF8.GetBytes(text);
      if (bytes.Length <= 255) {
        // Comments use the plain string tokens without an id. CanWriteNode allows them anywhere,
        // and they leave the previous-node state alone, so they can sit between attributes.
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.String8;
        _dataBuffer[1] = (byte)bytes.Length;
        _outputStream.Write(_dataBuffer, 0, 2);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.String32;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[1] = (byte)bytes.Length;
          _dataBuffer[2] = (byte)(bytes.Length >> 8);
          _dataBuffer[3] = (byte)(bytes.Length >> 16);
          _dataBuffer[4] = (byte)(bytes.Length >> 24);
        } else {
          _dataBuffer[4] = (byte)bytes.Length;
          _dataBuffer[3] = (byte)(bytes.Length >> 8);
          _dataBuffer[2] = (byte)(bytes.Length >> 16);
          _dataBuffer[1] = (byte)(bytes.Length >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 5);
      }
      _outputStream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with no value.</summary>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent() {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      // This is a lone token byte with no payload, used to mark an element that has no value.
      _outputStream.WriteByte((byte)ExtensibleBinaryStreamToken.Content);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified Boolean value.</summary>
    /// <param name="value">The Boolean value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(bool value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BooleanContent;
      _dataBuffer[1] = value ? (byte)1 : (byte)0;
      _outputStream.Write(_dataBuffer, 0, 2);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified ElementTypeCode value (e.g. 4).</summary>
    /// <param name="value">The ElementTypeCode value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(byte value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.ElementTypeCodeContent;
      _dataBuffer[1] = value;
      _outputStream.Write(_dataBuffer, 0, 2);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified binary data.</summary>
    /// <param name="buffer">The array containing binary data.</param>
    /// <param name="offset">The zero-based byte offset in buffer from which to begin copying.</param>
    /// <param name="count">The maximum number of elements to write.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">buffer is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">offset is negative, or count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The buffer length minus offset is less than count.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(byte[] buffer, int offset, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (buffer == null) throw new ArgumentNullException("buffer");
      if (offset < 0) throw new ArgumentOutOfRangeException("offset", "offset is negative.");
      if (count < 1) throw new ArgumentOutOfRangeException("count", "count is zero or negative.");
      if ((buffer.Length - offset) < count) throw new ArgumentException("The buffer length minus offset is less than count.", "index");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      if (count <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryContent8;
        _dataBuffer[1] = (byte)count;
        _outputStream.Write(_dataBuffer, 0, 2);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryContent32;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[1] = (byte)count;
          _dataBuffer[2] = (byte)(count >> 8);
          _dataBuffer[3] = (byte)(count >> 16);
          _dataBuffer[4] = (byte)(count >> 24);
        } else {
          _dataBuffer[4] = (byte)count;
          _dataBuffer[3] = (byte)(count >> 8);
          _dataBuffer[2] = (byte)(count >> 16);
          _dataBuffer[1] = (byte)(count >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 5);
      }
      _outputStream.Write(buffer, offset, count);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified binary data.</summary>
    /// <param name="stream">The stream to read from.</param>
    /// <param name="count">The maximum number of bytes to read.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">stream is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The stream stream position plus count is greater than the stream length.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(Stream stream, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (stream == null) throw new ArgumentNullException("stream");
      if (count < 1) throw new ArgumentOutOfRangeException("count", "count is zero or negative.");
      if ((stream.Position + count) > stream.Length) throw new ArgumentException("The stream stream position plus count is greater than the stream length.");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      if (count <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryContent8;
        _dataBuffer[1] = (byte)count;
        _outputStream.Write(_dataBuffer, 0, 2);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.BinaryContent32;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[1] = (byte)count;
          _dataBuffer[2] = (byte)(count >> 8);
          _dataBuffer[3] = (byte)(count >> 16);
          _dataBuffer[4] = (byte)(count >> 24);
        } else {
          _dataBuffer[4] = (byte)count;
          _dataBuffer[3] = (byte)(count >> 8);
          _dataBuffer[2] = (byte)(count >> 16);
          _dataBuffer[1] = (byte)(count >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 5);
      }
      Utility.CopyTo(stream, _outputStream, count);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.DateTime value.</summary>
    /// <param name="value">The System.DateTime value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(DateTime value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DateTimeContent;
      long v = value.ToBinary();
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(v);
        _dataBuffer[2] = (byte)(v >> 8);
        _dataBuffer[3] = (byte)(v >> 16);
        _dataBuffer[4] = (byte)(v >> 24);
        _dataBuffer[5] = (byte)(v >> 32);
        _dataBuffer[6] = (byte)(v >> 40);
        _dataBuffer[7] = (byte)(v >> 48);
        _dataBuffer[8] = (byte)(v >> 56);
      } else {
        _dataBuffer[8] = (byte)(v);
        _dataBuffer[7] = (byte)(v >> 8);
        _dataBuffer[6] = (byte)(v >> 16);
        _dataBuffer[5] = (byte)(v >> 24);
        _dataBuffer[4] = (byte)(v >> 32);
        _dataBuffer[3] = (byte)(v >> 40);
        _dataBuffer[2] = (byte)(v >> 48);
        _dataBuffer[1] = (byte)(v >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 9);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.Decimal value.</summary>
    /// <param name="value">The System.Decimal value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(decimal value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DecimalContent;
      int[] bits = Decimal.GetBits(value);
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)bits[0];
        _dataBuffer[2] = (byte)(bits[0] >> 8);
        _dataBuffer[3] = (byte)(bits[0] >> 16);
        _dataBuffer[4] = (byte)(bits[0] >> 24);
        _dataBuffer[5] = (byte)bits[1];
        _dataBuffer[6] = (byte)(bits[1] >> 8);
        _dataBuffer[7] = (byte)(bits[1] >> 16);
        _dataBuffer[8] = (byte)(bits[1] >> 24);
        _dataBuffer[9] = (byte)bits[2];
        _dataBuffer[10] = (byte)(bits[2] >> 8);
        _dataBuffer[11] = (byte)(bits[2] >> 16);
        _dataBuffer[12] = (byte)(bits[2] >> 24);
        _dataBuffer[13] = (byte)bits[3];
        _dataBuffer[14] = (byte)(bits[3] >> 8);
        _dataBuffer[15] = (byte)(bits[3] >> 16);
        _dataBuffer[16] = (byte)(bits[3] >> 24);
      } else {
        _dataBuffer[4] = (byte)bits[0];
        _dataBuffer[3] = (byte)(bits[0] >> 8);
        _dataBuffer[2] = (byte)(bits[0] >> 16);
        _dataBuffer[1] = (byte)(bits[0] >> 24);
        _dataBuffer[8] = (byte)bits[1];
        _dataBuffer[7] = (byte)(bits[1] >> 8);
        _dataBuffer[6] = (byte)(bits[1] >> 16);
        _dataBuffer[5] = (byte)(bits[1] >> 24);
        _dataBuffer[12] = (byte)bits[2];
        _dataBuffer[11] = (byte)(bits[2] >> 8);
        _dataBuffer[10] = (byte)(bits[2] >> 16);
        _dataBuffer[9] = (byte)(bits[2] >> 24);
        _dataBuffer[16] = (byte)bits[3];
        _dataBuffer[15] = (byte)(bits[3] >> 8);
        _dataBuffer[14] = (byte)(bits[3] >> 16);
        _dataBuffer[13] = (byte)(bits[3] >> 24);
      }
      _outputStream.Write(_dataBuffer, 0, 17);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.Double value.</summary>
    /// <param name="value">The System.Double value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(double value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DoubleContent;
      long v = BitConverter.DoubleToInt64Bits(value);
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(v);
        _dataBuffer[2] = (byte)(v >> 8);
        _dataBuffer[3] = (byte)(v >> 16);
        _dataBuffer[4] = (byte)(v >> 24);
        _dataBuffer[5] = (byte)(v >> 32);
        _dataBuffer[6] = (byte)(v >> 40);
        _dataBuffer[7] = (byte)(v >> 48);
        _dataBuffer[8] = (byte)(v >> 56);
      } else {
        _dataBuffer[8] = (byte)(v);
        _dataBuffer[7] = (byte)(v >> 8);
        _dataBuffer[6] = (byte)(v >> 16);
        _dataBuffer[5] = (byte)(v >> 24);
        _dataBuffer[4] = (byte)(v >> 32);
        _dataBuffer[3] = (byte)(v >> 40);
        _dataBuffer[2] = (byte)(v >> 48);
        _dataBuffer[1] = (byte)(v >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 9);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified Druid value.</summary>
    /// <param name="value">The Druid value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">value is null.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(Druid value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (value == null) throw new ArgumentNullException("value");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.DruidContent;
      value.CopyTo(_dataBuffer, 1);
      _outputStream.Write(_dataBuffer, 0, 25);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.Guid value.</summary>
    /// <param name="value">The System.Guid value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(Guid value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.GuidContent;
      value.ToByteArray().CopyTo(_dataBuffer, 1);
      _outputStream.Write(_dataBuffer, 0, 17);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.Int16 value.</summary>
    /// <param name="value">The System.Int16 value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(short value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Int16Content;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
      } else {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[1] = (byte)(value >> 8);
      }
      _outputStream.Write(_dataBuffer, 0, 3);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.Int32 value.</summary>
    /// <param name="value">The System.Int32 value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(int value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Int32Content;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
        _dataBuffer[3] = (byte)(value >> 16);
        _dataBuffer[4] = (byte)(value >> 24);
      } else {
        _dataBuffer[4] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
        _dataBuffer[2] = (byte)(value >> 16);
        _dataBuffer[1] = (byte)(value >> 24);
      }
      _outputStream.Write(_dataBuffer, 0, 5);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.Int64 value.</summary>
    /// <param name="value">The System.Int64 value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(long value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Int64Content;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
        _dataBuffer[3] = (byte)(value >> 16);
        _dataBuffer[4] = (byte)(value >> 24);
        _dataBuffer[5] = (byte)(value >> 32);
        _dataBuffer[6] = (byte)(value >> 40);
        _dataBuffer[7] = (byte)(value >> 48);
        _dataBuffer[8] = (byte)(value >> 56);
      } else {
        _dataBuffer[8] = (byte)(value);
        _dataBuffer[7] = (byte)(value >> 8);
        _dataBuffer[6] = (byte)(value >> 16);
        _dataBuffer[5] = (byte)(value >> 24);
        _dataBuffer[4] = (byte)(value >> 32);
        _dataBuffer[3] = (byte)(value >> 40);
        _dataBuffer[2] = (byte)(value >> 48);
        _dataBuffer[1] = (byte)(value >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 9);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.SByte value.</summary>
    /// <param name="value">The System.SByte value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteContent(sbyte value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.SByteContent;
      _dataBuffer[1] = (byte)value;
      _outputStream.Write(_dataBuffer, 0, 2);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.Single value.</summary>
    /// <param name="value">The System.Single value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(float value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.SingleContent;
      byte[] bytes = BitConverter.GetBytes(value);
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = bytes[0];
        _dataBuffer[2] = bytes[1];
        _dataBuffer[3] = bytes[2];
        _dataBuffer[4] = bytes[3];
      } else {
        _dataBuffer[4] = bytes[0];
        _dataBuffer[3] = bytes[1];
        _dataBuffer[2] = bytes[2];
        _dataBuffer[1] = bytes[3];
      }
      _outputStream.Write(_dataBuffer, 0, 5);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.String value.</summary>
    /// <param name="value">The System.String value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteContent(string value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      byte[] bytes = Encoding.UTF8.GetBytes(value);
      if (bytes.Length <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.StringContent8;
        _dataBuffer[1] = (byte)bytes.Length;
        _outputStream.Write(_dataBuffer, 0, 2);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.StringContent32;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[1] = (byte)(bytes.Length);
          _dataBuffer[2] = (byte)(bytes.Length >> 8);
          _dataBuffer[3] = (byte)(bytes.Length >> 16);
          _dataBuffer[4] = (byte)(bytes.Length >> 24);
        } else {
          _dataBuffer[4] = (byte)(bytes.Length);
          _dataBuffer[3] = (byte)(bytes.Length >> 8);
          _dataBuffer[2] = (byte)(bytes.Length >> 16);
          _dataBuffer[1] = (byte)(bytes.Length >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 5);
      }
      _outputStream.Write(bytes, 0, bytes.Length);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.UInt16 value.</summary>
    /// <param name="value">The System.UInt16 value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteContent(ushort value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.UInt16Content;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
      } else {
        _dataBuffer[2] = (byte)(value);
        _dataBuffer[1] = (byte)(value >> 8);
      }
      _outputStream.Write(_dataBuffer, 0, 3);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.UInt32 value.</summary>
    /// <param name="value">The System.UInt32 value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteContent(uint value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.UInt32Content;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
        _dataBuffer[3] = (byte)(value >> 16);
        _dataBuffer[4] = (byte)(value >> 24);
      } else {
        _dataBuffer[4] = (byte)(value);
        _dataBuffer[3] = (byte)(value >> 8);
        _dataBuffer[2] = (byte)(value >> 16);
        _dataBuffer[1] = (byte)(value >> 24);
      }
      _outputStream.Write(_dataBuffer, 0, 5);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a content node to the Extensible Binary Extensible Markup Language stream with the specified System.UInt64 value.</summary>
    /// <param name="value">The System.UInt64 value of the content.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    [CLSCompliant(false)]
    public virtual void WriteContent(ulong value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.UInt64Content;
      if (BitConverter.IsLittleEndian) {
        _dataBuffer[1] = (byte)(value);
        _dataBuffer[2] = (byte)(value >> 8);
        _dataBuffer[3] = (byte)(value >> 16);
        _dataBuffer[4] = (byte)(value >> 24);
        _dataBuffer[5] = (byte)(value >> 32);
        _dataBuffer[6] = (byte)(value >> 40);
        _dataBuffer[7] = (byte)(value >> 48);
        _dataBuffer[8] = (byte)(value >> 56);
      } else {
        _dataBuffer[8] = (byte)(value);
        _dataBuffer[7] = (byte)(value >> 8);
        _dataBuffer[6] = (byte)(value >> 16);
        _dataBuffer[5] = (byte)(value >> 24);
        _dataBuffer[4] = (byte)(value >> 32);
        _dataBuffer[3] = (byte)(value >> 40);
        _dataBuffer[2] = (byte)(value >> 48);
        _dataBuffer[1] = (byte)(value >> 56);
      }
      _outputStream.Write(_dataBuffer, 0, 9);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes an Extensible Binary Extensible Markup Language processing directive with the specified target and instructions.</summary>
    /// <param name="target">The target of the processing directive.</param>
    /// <param name="instructions">The instructions of the processing directive.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentException">target is null or empty.</exception>
    /// <exception cref="System.ArgumentException">instructions is null or empty.</exception>
    public virtual void WriteDirective(string target, string instructions) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (string.IsNullOrEmpty(target)) throw new ArgumentException("target is null or empty.");
      if (string.IsNullOrEmpty(instructions)) throw new ArgumentException("instructions is null or empty.");
      // Target and instructions travel as one UTF-8 payload joined by a single newline. A reader
      // can split them at the first newline only if the target itself contains none, and nothing
      // here checks that.
      byte[] bytes = Encoding.UTF8.GetBytes(string.Concat(target, '\n', instructions));
      if (bytes.Length <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Directive8;
        _dataBuffer[1] = (byte)bytes.Length;
        _outputStream.Write(_dataBuffer, 0, 2);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.Directive32;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[1] = (byte)bytes.Length;
          _dataBuffer[2] = (byte)(bytes.Length >> 8);
          _dataBuffer[3] = (byte)(bytes.Length >> 16);
          _dataBuffer[4] = (byte)(bytes.Length >> 24);
        } else {
          _dataBuffer[4] = (byte)bytes.Length;
          _dataBuffer[3] = (byte)(bytes.Length >> 8);
          _dataBuffer[2] = (byte)(bytes.Length >> 16);
          _dataBuffer[1] = (byte)(bytes.Length >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 5);
      }
      _outputStream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with no content.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId) {
      // The disposed check runs before WriteStartElement so that a closed writer throws before the
      // depth counter changes. The calls that follow check the state again.
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      // If a later step throws, the start element stays written and counted, and the caller must
      // decide whether to close it.
      WriteStartElement(nodeId);
      // Writing the empty content node between start and end keeps every element a start, content,
      // end triple in the stream.
      WriteContent();
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified Boolean value (e.g. true).</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The Boolean value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, bool value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified ElementTypeCode value (e.g. 4).</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The ElementTypeCode of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, byte value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified binary data.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="buffer">The array containing binary data.</param>
    /// <param name="offset">The zero-based byte offset in buffer from which to begin copying.</param>
    /// <param name="count">The maximum number of elements to write.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">offset is negative, or count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The buffer length minus offset is less than count.</exception>
    public virtual void WriteElement(byte nodeId, byte[] buffer, int offset, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      // The id here is a byte, so its range check can never fail. Only ids up to 255 can be used
      // through this overload.
      WriteStartElement(nodeId);
      // Argument checks for the buffer happen only here, after the start element has already been
      // written. Bad arguments therefore leave an unclosed element in the output.
      WriteContent(buffer, offset, count);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified binary data.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="stream">The stream to read from.</param>
    /// <param name="count">The maximum number of bytes to read.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The stream stream position plus count is greater than the stream length.</exception>
    public virtual void WriteElement(byte nodeId, Stream stream, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(stream, count);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.DateTime value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.DateTime value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, DateTime value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.Decimal value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.Decimal value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, decimal value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.Double value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.Double value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, double value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified Druid value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The Druid value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">value is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, Druid value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      // The value is checked before WriteStartElement, so a null Druid fails without writing a
      // start element that would stay open.
      if (value == null) throw new ArgumentNullException("value");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.Guid value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.Guid value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, Guid value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.Int16 value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.Int16 value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, short value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.Int32 value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.Int32 value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, int value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.Int64 value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.Int64 value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, long value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.SByte value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.SByte value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    [CLSCompliant(false)]
    public virtual void WriteElement(int nodeId, sbyte value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.Single value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.Single value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, float value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.String value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.String value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteElement(int nodeId, string value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.UInt16 value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.UInt16 value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    [CLSCompliant(false)]
    public virtual void WriteElement(int nodeId, ushort value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.UInt32 value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.UInt32 value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    [CLSCompliant(false)]
    public virtual void WriteElement(int nodeId, uint value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an element node to the Extensible Binary Extensible Markup Language stream with the specified System.UInt64 value.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="value">The System.UInt64 value of the element.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    [CLSCompliant(false)]
    public virtual void WriteElement(int nodeId, ulong value) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      WriteContent(value);
      WriteEndElement();
    }

    /// <summary>Writes an end element node to the Extensible Binary Extensible Markup Language stream.</summary>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.InvalidOperationException">No matching start element found.</exception>
    public virtual void WriteEndElement() {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      // The depth counter is the only check, so an end element is also accepted directly after a
      // start element or after attributes.
      if (_elements == 0) throw new InvalidOperationException("No matching start element found.");
      _elements--;
      // The end token carries no id. Matching is by nesting depth alone, so a reader pairs each
      // end with the nearest open start.
      _outputStream.WriteByte((byte)ExtensibleBinaryStreamToken.EndElement);
      // After an end element, only another start element, a comment or a directive is accepted,
      // until a new element is started.
      _previousNode = ExtensibleBinaryStreamNode.ElementEnd;
    }

    /// <summary>Writes a binary extensible content node to the Extensible Binary Extensible Markup Language stream with the specified binary data.</summary>
    /// <param name="buffer">The array containing binary data in Extensible Binary Extensible Markup Language format.</param>
    /// <param name="offset">The zero-based byte offset in buffer from which to begin copying.</param>
    /// <param name="count">The maximum number of elements to write.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentNullException">buffer is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">offset is negative, or count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The buffer length minus offset is less than count.</exception>
    /// <exception cref="System.InvalidOperationException">Content node cannot be written to the current location in the stream.</exception>
    public virtual void WriteExtensibleBinaryContent(byte[] buffer, int offset, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      if (buffer == null) throw new ArgumentNullException("buffer");
      if (offset < 0) throw new ArgumentOutOfRangeException("offset", "offset is negative.");
      if (count < 1) throw new ArgumentOutOfRangeException("count", "count is zero or negative.");
      if ((buffer.Length - offset) < count) throw new ArgumentException("The buffer length minus offset is less than count.", "index");
      // Embedded documents count as content for the ordering rules. The payload is copied as
      // given, and its inner structure is never checked against the writer's own depth or order
      // state.
      if (!CanWriteNode(ExtensibleBinaryStreamNode.Content)) throw new InvalidOperationException("Content node cannot be written to the current location in the stream.");
      // This uses the same 255-byte split as binary content, but with its own tokens, so a reader
      // can tell an embedded document from opaque bytes.
      if (count <= 255) {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.ExtensibleBinaryContent8;
        _dataBuffer[1] = (byte)count;
        _outputStream.Write(_dataBuffer, 0, 2);
      } else {
        _dataBuffer[0] = (byte)ExtensibleBinaryStreamToken.ExtensibleBinaryContent32;
        if (BitConverter.IsLittleEndian) {
          _dataBuffer[1] = (byte)count;
          _dataBuffer[2] = (byte)(count >> 8);
          _dataBuffer[3] = (byte)(count >> 16);
          _dataBuffer[4] = (byte)(count >> 24);
        } else {
          _dataBuffer[4] = (byte)count;
          _dataBuffer[3] = (byte)(count >> 8);
          _dataBuffer[2] = (byte)(count >> 16);
          _dataBuffer[1] = (byte)(count >> 24);
        }
        _outputStream.Write(_dataBuffer, 0, 5);
      }
      _outputStream.Write(buffer, offset, count);
      _previousNode = ExtensibleBinaryStreamNode.Content;
    }

    /// <summary>Writes a binary extensible element node to the Extensible Binary Extensible Markup Language stream with the specified binary data.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <param name="buffer">The array containing binary data in Extensible Binary Extensible Markup Language format.</param>
    /// <param name="offset">The zero-based byte offset in buffer from which to begin copying.</param>
    /// <param name="count">The maximum number of elements to write.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">offset is negative, or count is zero or negative.</exception>
    /// <exception cref="System.ArgumentException">The buffer length minus offset is less than count.</exception>
    public virtual void WriteExtensibleBinaryElement(byte nodeId, byte[] buffer, int offset, int count) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      WriteStartElement(nodeId);
      // The buffer is expected to hold a complete embedded document. It is written inside its own
      // element so the surrounding structure stays balanced.
      WriteExtensibleBinaryContent(buffer, offset, count);
      WriteEndElement();
    }

    /// <summary>Writes a start element node to the Extensible Binary Extensible Markup Language stream.</summary>
    /// <param name="nodeId">The name for the element expressed as an elementId.</param>
    /// <exception cref="System.ObjectDisposedException">The writer is closed.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">nodeId is negative or greater than 8191.</exception>
    public virtual void WriteStartElement(int nodeId) {
      if (_isDisposed) throw new ObjectDisposedException("ExtensibleBinaryStreamWriter");
      // 8191 is the largest value that fits in 13 bits (five in the tag byte and eight in the next
      // byte). This range check must stay in front of the byte packing below.
      if ((nodeId < 0) || (nodeId > 8191)) throw new ArgumentOutOfRangeException("nodeId", "nodeId is negative or greater than 8191.");
      // The depth counter goes up before any bytes are written. If the write throws, the counter
      // still counts an element that never reached the stream.
      _elements++;
      // The start-element tag packs the 13-bit id into two bytes: the high five bits (id & 0x1F00,
      // bits 8 to 12) shift right by 5 into bits 3 to 7 of the first byte, and 0x06 fills the low
      // three bits as the marker. Example: nodeId 0x0123 gives (0x0100 >> 5) = 0x08, so the first
      // byte is 0x0E and the second is 0x23. Ids above 8191 would spill into bit 13 and are
      // rejected above.
      _dataBuffer[0] = (byte)(0x06 | ((nodeId & 0x1F00) >> 5));
      // Only the low eight bits of the id go here. The cast drops the high bits, which the first
      // byte already carries.
      _dataBuffer[1] = (byte)nodeId;
      _outputStream.Write(_dataBuffer, 0, 2);
      _previousNode = ExtensibleBinaryStreamNode.ElementStart;
    }

  }

}
