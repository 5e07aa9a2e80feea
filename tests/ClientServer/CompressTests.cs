using System;
using System.IO;
using ClientServer;
using Ionic.Zip;
using Xunit;

namespace Tests.ClientServerTests
{
    public class CompressTests
    {
        [Theory]
        [InlineData(100, 1)]      // text that packs well
        [InlineData(40000, 256)]  // noise larger than the stream's 16 KB buffer
        public void CompressedBytesComeBackWhole(int size, int spread)
        {
            var rnd = new Random(size);
            var data = new byte[size];
            for (int i = 0; i < size; i++) data[i] = (byte)(spread == 1 ? 'a' + i % 3 : rnd.Next(spread));
            byte[] packed = CompressWrapper.Compress(data);
            if (spread == 1) Assert.True(packed.Length < size);
            Assert.Equal(data, CompressWrapper.DeCompress(packed));
            Assert.Throws<ArgumentException>(() => CompressWrapper.Compress(new byte[0]));
        }

        private static MemoryStream Zip(params string[] names)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipFile())
            {
                foreach (var n in names) zip.AddEntry(n, new byte[] { 1, 2, 3 });
                zip.Save(ms);
            }
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void ZipWithProgramFilesOrNotAZipIsRefused()
        {
            Assert.True(ZipChecker.Check(Zip("img/logo.png", "readme.txt")));
            Assert.False(ZipChecker.Check(Zip("readme.txt", "bin/Tool.DLL")));
            Assert.False(ZipChecker.Check(Zip("setup.exe")));
            Assert.False(ZipChecker.Check(new MemoryStream(new byte[] { 0x50, 0x4B, 9, 9, 9 })));
        }
    }
}
