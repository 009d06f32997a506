/*
 * Converts a surface to and from a binary layout: an optional "SURF" tag with version 2, then
 * width, height, three double resolutions, one float per ZMap entry and the mask bytes.
 * GetSurfaceBytes writes the tag unless forceLegacy is set. CreateSurfaceFromBytes accepts both
 * forms by checking the first four bytes for the tag.
 */
using System.IO;
using System.Text;

internal partial class SurfaceFile
{
	private const string K_SURFACE_HEAD = "SURF";

	private const int K_SURFACE_VERSION = 2;

	internal static Next.Net.Surface CreateSurfaceFromBytes(byte[] bytes)
	{
		using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(bytes, false)))
		{
			// Without the tag the reader stays at offset zero, so legacy data starts directly with
			// the width.
			if (bytes.Length >= 4 && Encoding.ASCII.GetString(bytes, 0, 4).Equals(K_SURFACE_HEAD))
			{
				binaryReader.ReadBytes(4);
				int version = binaryReader.ReadInt32();
				if (version != K_SURFACE_VERSION)
				{
					throw new IOException("Unsupported surface version " + version);
				}
			}
			int width = binaryReader.ReadInt32();
			int height = binaryReader.ReadInt32();
			double resolutionX = binaryReader.ReadDouble();
			double resolutionY = binaryReader.ReadDouble();
			double resolutionZ = binaryReader.ReadDouble();
			Next.Net.Surface surface = new Next.Net.Surface(width, height);
			surface.ResolutionX = resolutionX;
			surface.ResolutionY = resolutionY;
			surface.ResolutionZ = resolutionZ;
			float[] zMap = surface.ZMap;
			for (int i = 0; i < zMap.Length; i++)
			{
				// Floats are read in ZMap index order, the same order the writer's foreach emits
				// them.
				zMap[i] = binaryReader.ReadSingle();
			}
			binaryReader.Read(surface.Mask, 0, surface.Mask.Length);
			return surface;
		}
	}

	internal static byte[] GetSurfaceBytes(Next.Net.Surface surface, bool forceLegacy)
	{
		MemoryStream memoryStream = new MemoryStream();
		using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
		{
			if (!forceLegacy)
			{
				binaryWriter.Write(Encoding.ASCII.GetBytes(K_SURFACE_HEAD));
				binaryWriter.Write(K_SURFACE_VERSION);
			}
			binaryWriter.Write(surface.Width);
			binaryWriter.Write(surface.Height);
			binaryWriter.Write(surface.ResolutionX);
			binaryWriter.Write(surface.ResolutionY);
			binaryWriter.Write(surface.ResolutionZ);
			foreach (float z in surface.ZMap)
			{
				binaryWriter.Write(z);
			}
			binaryWriter.Write(surface.Mask);
		}
		// ToArray is called after the writer has closed the stream; MemoryStream.ToArray still
		// returns the contents of a closed stream.
		return memoryStream.ToArray();
	}
}
