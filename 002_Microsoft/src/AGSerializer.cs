/*
 * Turns objects into byte arrays and back with BinaryFormatter, optionally wrapping the bytes in
 * an in-memory zip archive. ZipBytesInMemory and UnzipBytesInMemory work as a pair around a single
 * entry named "data", so compressed input must come from ZipBytesInMemory. The isCompressed flag
 * passed to FromByteArray must match the compress flag used by ToByteArray. Formatter errors are
 * rethrown as a plain Exception that carries the original exception's text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class AGSerializer {
	public static byte[] ToByteArray(this object obj, bool compress = false) {
		try {
			IFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream()) {
				formatter.Serialize(stream, obj);
				return compress ? ZipBytesInMemory(stream.GetBuffer()) : stream.GetBuffer();
			}
		}
		catch (Exception e) {
			throw new Exception($"Failed deserialization. E:{e}");
		}
	}

	public static T FromByteArray<T>(this byte[] data, bool isCompressed = false) {
		// A null array yields default(T) instead of an exception.
		if (data == null) {
			return default(T);
		}
		
		if (isCompressed) {
			data = UnzipBytesInMemory(data);
		}
		
		IFormatter formatter = new BinaryFormatter();
		using (MemoryStream stream = new MemoryStream(data)) {
			try {
				Object obj = formatter.Deserialize(stream);
				return (T)obj;
			}
			catch (Exception e) {
				throw new Exception($"Failed deserialization. E:{e}");
			}
		}
	}

	public static byte[] ZipBytesInMemory(byte[] data) {
		using (MemoryStream compressedStream = new MemoryStream()) {
			// leaveOpen true keeps compressedStream usable after the archive is disposed.
			// Disposing the archive writes the zip's central directory, so ToArray must come after
			// that block.
			using (ZipArchive archive = new ZipArchive(compressedStream, ZipArchiveMode.Create, true)) {
				using (var entry = archive.CreateEntry("data").Open()) {
					entry.Write(data, 0, data.Length);									
				}				
			}

			return compressedStream.ToArray();
		}
	}
	
	public static byte[] UnzipBytesInMemory(byte[] zipData) {
		using (MemoryStream decompressedStream = new MemoryStream(zipData)) {
			using (ZipArchive archive = new ZipArchive(decompressedStream, ZipArchiveMode.Read)) {
				// Only the fixed entry name is looked up; a zip without it throws.
				ZipArchiveEntry e = archive.GetEntry("data");
				if (e != null) {
					using(Stream s = e.Open()) {
						using (MemoryStream resultStream = new MemoryStream()) {
							s.CopyTo(resultStream);
							return resultStream.ToArray();
						}						
					}
				}
				else {
					throw new Exception("This code is a pair of compression with fixed entry! If entry is not found, likely it's not using it's pair code:ZipBytesInMemory");
				}
			}
		}
	}
}
