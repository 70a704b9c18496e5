/*
 * Holds a WAV header's field values as private fields, preset for two channels, 16 bits and 48000
 * Hz, with both chunk sizes left at zero.
 */
namespace TorleLix.Snapzworx.Audio {
	public sealed class WavFormatHeader {
		int _riffChunkId = 1179011410,	
		    _riffChunkSize,
		    _riffFormat = 1163280727,
		    _fmtSubchunk1Id = 544501094,
		    _fmtSubchunk1Size = 16,
		    _dataSubchunk2Size,
		    _dataSubchunk2Id = 1635017060;
		short 	
		    _fmtAudioFormat = 1,
		    _fmtChannelCount = 2;
		/// <summary>
		/// The byte rate follows from the other fields: 48000 samples per second times a block
		/// align of 4 (2 channels × 16 bits ÷ 8) gives 192000.
		/// </summary>
		int
		    _fmtSampleRate = 48000,
		    _fmtByteRate = 192000;
		short
		    _fmtBlockAlign = 4,
		    _fmtBitsPerSample = 16;
	}
}
