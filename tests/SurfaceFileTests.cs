/*
 * Tests for the binary surface file format. They round-trip a 3x2 surface through bytes and a temp
 * file in both the headed and legacy layouts, and check that opening a missing file and saving
 * into a missing folder are handled.
 */
using System.IO;
using System.Reflection;
using System.Text;
using Next.Net;
using Xunit;

namespace beldeVan.Tests
{
    public class SurfaceFileTests
    {
        private static readonly float[] _heights = { 1.5f, -2f, 3.25f, 0f, 7f, -0.5f };
        private static readonly byte[] _mask = { 0, 255, 0, 0, 255, 0 };

        /// <summary>
        /// Layout: in the non-legacy form, the ASCII "SURF" tag and int 2 come first; then width 3
        /// and height 2 as ints, three doubles, six float heights and six mask bytes.
        /// </summary>
        private static byte[] _SurfBytes(bool legacy)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                if (!legacy)
                {
                    writer.Write(Encoding.ASCII.GetBytes("SURF"));
                    writer.Write(2);
                }
                writer.Write(3);
                writer.Write(2);
                writer.Write(0.5);
                writer.Write(0.25);
                writer.Write(0.125);
                foreach (var z in _heights)
                {
                    writer.Write(z);
                }
                writer.Write(_mask);
            }
            return stream.ToArray();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RoundTripKeepsEverything(bool legacy)
        {
            var bytes = _SurfBytes(legacy);
            var surface = Surface.FromStream(bytes);

            Assert.Equal(3, surface.Width);
            Assert.Equal(2, surface.Height);
            Assert.Equal(_heights, surface.ZMap);
            Assert.Equal(_mask, surface.Mask);
            // Writing back must reproduce the input bytes exactly, and writing in the other layout
            // must match the bytes built for that layout.
            Assert.Equal(bytes, Surface.ToStream(surface, legacy));
            Assert.Equal(_SurfBytes(!legacy), Surface.ToStream(surface, !legacy));

            // A random name under the temp folder; the finally block deletes the file even when an
            // assertion fails.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".surf");
            try
            {
                File.WriteAllBytes(path, bytes);
                Assert.Equal(bytes, Surface.ToStream(Surface.Open(path), legacy));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void OpenOfMissingFileIsNull()
        {
            // Opening a file that does not exist gives null instead of throwing.
            Assert.Null(Surface.Open(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".surf")));
        }

        [Fact]
        public void SaveToAMissingFolderFails()
        {
            // SaveSurface is non-public, so it is reached by reflection on the SurfaceFile type;
            // reflection wraps its exception in TargetInvocationException.
            var save = typeof(Surface).Assembly.GetType("SurfaceFile").GetMethod("SaveSurface", BindingFlags.NonPublic | BindingFlags.Static);
            // The random folder is never created, so the save finds no directory.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "a.surf");
            var error = Assert.Throws<TargetInvocationException>(() => save.Invoke(null, new object[] { Surface.FromStream(_SurfBytes(false)), path, false }));
            Assert.IsType<DirectoryNotFoundException>(error.InnerException);
        }
    }
}
