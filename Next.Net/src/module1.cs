using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Next.Net;

internal partial class Module1
{
	internal static Next.Net.eSurfaceExtensions GetSurfaceExtension(string fileName)
	{
		string obj = Path.GetExtension(fileName).ToLower();
		if (obj.Equals(".surf"))
		{
			return Next.Net.eSurfaceExtensions.Surf;
		}
		if (obj.Equals(".sur"))
		{
			return Next.Net.eSurfaceExtensions.Sur;
		}
		if (obj.Equals(".csv"))
		{
			return Next.Net.eSurfaceExtensions.Csv;
		}
		if (obj.Equals(".ply"))
		{
			return Next.Net.eSurfaceExtensions.Ply;
		}
		if (obj.Equals(".obj"))
		{
			return Next.Net.eSurfaceExtensions.Obj;
		}
		throw new Exception("Invalid file format");
	}

	internal static Next.Net.Surface LoadSurface(string filePath)
	{
		Next.Net.Surface obj = null;
		try
		{
			using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			using (MemoryStream memoryStream = new MemoryStream())
			{
				fileStream.CopyTo(memoryStream);
				memoryStream.Seek(0L, SeekOrigin.Begin);
				obj = CreateSurfaceFromBytes(memoryStream.ToArray());
			}
		}
		catch (ObjectDisposedException ex)
		{
			Debug.WriteLine(ex.Message);
		}
		catch (IOException ex2)
		{
			Debug.WriteLine(ex2.Message);
		}
		return obj;
	}

	internal static void SaveSurface(Next.Net.Surface surface, string filePath, [MarshalAs(UnmanagedType.U1)] bool forceLegacy)
	{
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

	internal static void WriteSurfaceFile(Next.Net.Surface surface, string filePath, [MarshalAs(UnmanagedType.U1)] bool forceLegacy)
	{
		using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
		using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
		{
			binaryWriter.Write(GetSurfaceBytes(surface, forceLegacy));
		}
	}
}
