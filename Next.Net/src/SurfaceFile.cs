/*
 * Finds a file's surface format from its extension, reads a whole file into memory and passes its
 * bytes to CreateSurfaceFromBytes, and saves a surface by extension. Only .surf files are written,
 * from the bytes GetSurfaceBytes returns; every other known format throws NotImplementedException.
 */
using System;
using System.Diagnostics;
using System.IO;
using Next.Net;

internal partial class SurfaceFile
{
	internal static Next.Net.eSurfaceExtensions GetSurfaceExtension(string fileName)
	{
		// Lowercasing makes the match ignore case, so "Mesh.PLY" maps to Ply.
		string extension = Path.GetExtension(fileName).ToLower();
		if (extension.Equals(".surf"))
		{
			return Next.Net.eSurfaceExtensions.Surf;
		}
		if (extension.Equals(".sur"))
		{
			return Next.Net.eSurfaceExtensions.Sur;
		}
		if (extension.Equals(".csv"))
		{
			return Next.Net.eSurfaceExtensions.Csv;
		}
		if (extension.Equals(".ply"))
		{
			return Next.Net.eSurfaceExtensions.Ply;
		}
		if (extension.Equals(".obj"))
		{
			return Next.Net.eSurfaceExtensions.Obj;
		}
		// Any other extension, including none, throws here.
		throw new Exception("Invalid file format");
	}

	internal static Next.Net.Surface LoadSurface(string filePath)
	{
		Next.Net.Surface surface = null;
		try
		{
			using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			using (MemoryStream memoryStream = new MemoryStream())
			{
				fileStream.CopyTo(memoryStream);
				memoryStream.Seek(0L, SeekOrigin.Begin);
				// The parser receives the entire file as one byte array.
				surface = CreateSurfaceFromBytes(memoryStream.ToArray());
			}
		}
		catch (ObjectDisposedException ex)
		{
			Debug.WriteLine(ex.Message);
		}
		catch (IOException ex)
		{
			// I/O failures, including a missing file, are only logged, so the caller gets null.
			Debug.WriteLine(ex.Message);
		}
		return surface;
	}

	internal static void SaveSurface(Next.Net.Surface surface, string filePath, bool forceLegacy)
	{
		// An unknown extension throws here, before any file is touched.
		eSurfaceExtensions extension = GetSurfaceExtension(filePath);
		switch (extension)
		{
		case eSurfaceExtensions.Surf:
			WriteSurfaceFile(surface, filePath, forceLegacy);
			return;
		case eSurfaceExtensions.Invalid:
			throw new Exception("Invalid file format");
		case eSurfaceExtensions.Obj:
		case eSurfaceExtensions.Ply:
		case eSurfaceExtensions.Csv:
		case eSurfaceExtensions.Sur:
			throw new NotImplementedException();
		}
		throw new NotImplementedException();
	}

	internal static void WriteSurfaceFile(Next.Net.Surface surface, string filePath, bool forceLegacy)
	{
		// FileMode.Create overwrites an existing file from the start.
		using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
		using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
		{
			binaryWriter.Write(GetSurfaceBytes(surface, forceLegacy));
		}
	}
}
