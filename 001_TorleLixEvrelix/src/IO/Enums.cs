namespace TorleLix.Evrelix.IO
{
	/// <summary>
	/// Lists the possible replicator statuses.
	/// </summary>
	public enum FolderReplicatorStatus : int
	{
		/// <summary>
		/// Job replication completed.
		/// </summary>
		Completed,
		/// <summary>
		/// Copying files.
		/// </summary>
		CopyingFiles,
		/// <summary>
		/// Creating folders.
		/// </summary>
		CreatingFolders,
		/// <summary>
		/// Deleting files.
		/// </summary>
		DeletingFiles,
		/// <summary>
		/// Deleting folders.
		/// </summary>
		DeletingFolders,
		/// <summary>
		/// Job replication failed.
		/// </summary>
		Failed,
		/// <summary>
		/// Standing by.
		/// </summary>
		Inactive,
		/// <summary>
		/// Job replication paused.
		/// </summary>
		Paused,
		/// <summary>
		/// Scanning destination folder.
		/// </summary>
		ScanningDestination,
		/// <summary>
		/// Scanning source folder.
		/// </summary>
		ScanningSource,
	}

	/// <summary>
	/// Statuses available to a job.
	/// </summary>
	public enum JobStatus : int
	{
		/// <summary>
		/// Inactive job; standing by.
		/// </summary>
		Inactive,
		/// <summary>
		/// Job is queued.
		/// </summary>
		Queued,
		/// <summary>
		/// Job is active.
		/// </summary>
		Active,
		/// <summary>
		/// Job is complete.
		/// </summary>
		Completed,
		/// <summary>
		/// Job has been canceled.
		/// </summary>
		Canceled,
		/// <summary>
		/// Job has failed.
		/// </summary>
		Failed,
		/// <summary>
		/// Job is initializing.
		/// </summary>
		Initialize,
		/// <summary>
		/// Finalizing job.
		/// </summary>
		Finalize,
	}

	/// <summary>
	/// Lists the node types of an extensible binary stream; a token byte holds one in its low three bits.
	/// </summary>
	public enum ExtensibleBinaryStreamNode : int
	{
		/// <summary>
		/// Not a node; the end of the stream or an invalid token.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// An attribute of the current element.
		/// </summary>
		Attribute = 1,
		/// <summary>
		/// A comment.
		/// </summary>
		Comment = 2,
		/// <summary>
		/// The content of the current element.
		/// </summary>
		Content = 3,
		/// <summary>
		/// A processing directive.
		/// </summary>
		Directive = 4,
		/// <summary>
		/// The end of an element.
		/// </summary>
		ElementEnd = 5,
		/// <summary>
		/// The start of an element.
		/// </summary>
		ElementStart = 6,
	}

	/// <summary>
	/// Lists the data types of an extensible binary stream; a token byte holds one in its high five bits.
	/// </summary>
	public enum ExtensibleBinaryStreamData : int
	{
		/// <summary>
		/// No value.
		/// </summary>
		Empty = 0,
		/// <summary>
		/// A one-byte Boolean value.
		/// </summary>
		Boolean = 1,
		/// <summary>
		/// A one-byte unsigned value.
		/// </summary>
		Byte = 2,
		/// <summary>
		/// A one-byte signed value.
		/// </summary>
		SByte = 3,
		/// <summary>
		/// A two-byte signed value.
		/// </summary>
		Int16 = 4,
		/// <summary>
		/// A two-byte unsigned value.
		/// </summary>
		UInt16 = 5,
		/// <summary>
		/// A four-byte signed value.
		/// </summary>
		Int32 = 6,
		/// <summary>
		/// A four-byte floating point value.
		/// </summary>
		Single = 7,
		/// <summary>
		/// A four-byte unsigned value.
		/// </summary>
		UInt32 = 8,
		/// <summary>
		/// An eight-byte System.DateTime binary value.
		/// </summary>
		DateTime = 9,
		/// <summary>
		/// An eight-byte floating point value.
		/// </summary>
		Double = 10,
		/// <summary>
		/// An eight-byte signed value.
		/// </summary>
		Int64 = 11,
		/// <summary>
		/// An eight-byte unsigned value.
		/// </summary>
		UInt64 = 12,
		/// <summary>
		/// A sixteen-byte decimal value.
		/// </summary>
		Decimal = 13,
		/// <summary>
		/// A sixteen-byte System.Guid value.
		/// </summary>
		Guid = 14,
		/// <summary>
		/// A 24-byte Druid value.
		/// </summary>
		Druid = 15,
		/// <summary>
		/// Bytes with a four-byte length.
		/// </summary>
		Bytes = 16,
		/// <summary>
		/// Bytes with a one-byte length.
		/// </summary>
		BytesShort = 17,
		/// <summary>
		/// An embedded stream with a four-byte length.
		/// </summary>
		ExtensibleBinaryStream = 18,
		/// <summary>
		/// An embedded stream with a one-byte length.
		/// </summary>
		ExtensibleBinaryStreamShort = 19,
		/// <summary>
		/// A UTF-8 string with a four-byte length.
		/// </summary>
		String = 20,
		/// <summary>
		/// A UTF-8 string with a one-byte length.
		/// </summary>
		StringShort = 21,
	}

	/// <summary>
	/// Lists the token bytes that the writer sends: (data type &lt;&lt; 3) | node type.
	/// </summary>
	public enum ExtensibleBinaryStreamToken : byte
	{
		/// <summary>
		/// A true attribute with no value byte.
		/// </summary>
		BooleanTrueAttribute = (0 << 3) | 1,
		/// <summary>
		/// A Boolean attribute.
		/// </summary>
		BooleanAttribute = (1 << 3) | 1,
		/// <summary>
		/// A Boolean content.
		/// </summary>
		BooleanContent = (1 << 3) | 3,
		/// <summary>
		/// A byte attribute.
		/// </summary>
		ElementTypeCodeAttribute = (2 << 3) | 1,
		/// <summary>
		/// A byte content.
		/// </summary>
		ElementTypeCodeContent = (2 << 3) | 3,
		/// <summary>
		/// A binary attribute of up to 255 bytes.
		/// </summary>
		BinaryAttribute8 = (17 << 3) | 1,
		/// <summary>
		/// A binary attribute of more than 255 bytes.
		/// </summary>
		BinaryAttribute32 = (16 << 3) | 1,
		/// <summary>
		/// A binary content of up to 255 bytes.
		/// </summary>
		BinaryContent8 = (17 << 3) | 3,
		/// <summary>
		/// A binary content of more than 255 bytes.
		/// </summary>
		BinaryContent32 = (16 << 3) | 3,
		/// <summary>
		/// A string attribute of up to 255 bytes.
		/// </summary>
		StringAttribute8 = (21 << 3) | 1,
		/// <summary>
		/// A string attribute of more than 255 bytes.
		/// </summary>
		StringAttribute32 = (20 << 3) | 1,
		/// <summary>
		/// A string content of up to 255 bytes.
		/// </summary>
		StringContent8 = (21 << 3) | 3,
		/// <summary>
		/// A string content of more than 255 bytes.
		/// </summary>
		StringContent32 = (20 << 3) | 3,
		/// <summary>
		/// An embedded stream of up to 255 bytes.
		/// </summary>
		ExtensibleBinaryContent8 = (19 << 3) | 3,
		/// <summary>
		/// An embedded stream of more than 255 bytes.
		/// </summary>
		ExtensibleBinaryContent32 = (18 << 3) | 3,
		/// <summary>
		/// A comment of up to 255 bytes.
		/// </summary>
		String8 = (21 << 3) | 2,
		/// <summary>
		/// A comment of more than 255 bytes.
		/// </summary>
		String32 = (20 << 3) | 2,
		/// <summary>
		/// A directive of up to 255 bytes.
		/// </summary>
		Directive8 = (21 << 3) | 4,
		/// <summary>
		/// A directive of more than 255 bytes.
		/// </summary>
		Directive32 = (20 << 3) | 4,
		/// <summary>
		/// An empty content.
		/// </summary>
		Content = (0 << 3) | 3,
		/// <summary>
		/// The end of an element.
		/// </summary>
		EndElement = (0 << 3) | 5,
		/// <summary>
		/// A SByte attribute.
		/// </summary>
		SByteAttribute = (3 << 3) | 1,
		/// <summary>
		/// A SByte content.
		/// </summary>
		SByteContent = (3 << 3) | 3,
		/// <summary>
		/// An Int16 attribute.
		/// </summary>
		Int16Attribute = (4 << 3) | 1,
		/// <summary>
		/// An Int16 content.
		/// </summary>
		Int16Content = (4 << 3) | 3,
		/// <summary>
		/// An UInt16 attribute.
		/// </summary>
		UInt16Attribute = (5 << 3) | 1,
		/// <summary>
		/// An UInt16 content.
		/// </summary>
		UInt16Content = (5 << 3) | 3,
		/// <summary>
		/// An Int32 attribute.
		/// </summary>
		Int32Attribute = (6 << 3) | 1,
		/// <summary>
		/// An Int32 content.
		/// </summary>
		Int32Content = (6 << 3) | 3,
		/// <summary>
		/// A Single attribute.
		/// </summary>
		SingleAttribute = (7 << 3) | 1,
		/// <summary>
		/// A Single content.
		/// </summary>
		SingleContent = (7 << 3) | 3,
		/// <summary>
		/// An UInt32 attribute.
		/// </summary>
		UInt32Attribute = (8 << 3) | 1,
		/// <summary>
		/// An UInt32 content.
		/// </summary>
		UInt32Content = (8 << 3) | 3,
		/// <summary>
		/// A DateTime attribute.
		/// </summary>
		DateTimeAttribute = (9 << 3) | 1,
		/// <summary>
		/// A DateTime content.
		/// </summary>
		DateTimeContent = (9 << 3) | 3,
		/// <summary>
		/// A Double attribute.
		/// </summary>
		DoubleAttribute = (10 << 3) | 1,
		/// <summary>
		/// A Double content.
		/// </summary>
		DoubleContent = (10 << 3) | 3,
		/// <summary>
		/// An Int64 attribute.
		/// </summary>
		Int64Attribute = (11 << 3) | 1,
		/// <summary>
		/// An Int64 content.
		/// </summary>
		Int64Content = (11 << 3) | 3,
		/// <summary>
		/// An UInt64 attribute.
		/// </summary>
		UInt64Attribute = (12 << 3) | 1,
		/// <summary>
		/// An UInt64 content.
		/// </summary>
		UInt64Content = (12 << 3) | 3,
		/// <summary>
		/// A Decimal attribute.
		/// </summary>
		DecimalAttribute = (13 << 3) | 1,
		/// <summary>
		/// A Decimal content.
		/// </summary>
		DecimalContent = (13 << 3) | 3,
		/// <summary>
		/// A Guid attribute.
		/// </summary>
		GuidAttribute = (14 << 3) | 1,
		/// <summary>
		/// A Guid content.
		/// </summary>
		GuidContent = (14 << 3) | 3,
		/// <summary>
		/// A Druid attribute.
		/// </summary>
		DruidAttribute = (15 << 3) | 1,
		/// <summary>
		/// A Druid content.
		/// </summary>
		DruidContent = (15 << 3) | 3,
	}

	/// <summary>
	/// Lists how files are removed: a plain delete, or a number of overwrite passes with random bytes before the delete.
	/// </summary>
	public enum ShredOption : int
	{
		/// <summary>
		/// Plain delete.
		/// </summary>
		None = 0,
		/// <summary>
		/// One overwrite pass.
		/// </summary>
		SinglePass = 1,
		/// <summary>
		/// Three overwrite passes.
		/// </summary>
		ThreePasses = 3,
		/// <summary>
		/// Seven overwrite passes.
		/// </summary>
		SevenPasses = 7,
	}
}
