using System;
using System.IO;
using pelranix;
using Xunit;

namespace Tests.UI
{
    public class AdvertisingTests
    {
        [Fact]
        public void PlaceIsTakenByAdvertisingOnlyWithItsBanner()
        {
            var dir = Path.Combine(Environment.CurrentDirectory, "Content", "Banners");
            var banner = Path.Combine(dir, "97.png");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(banner, new byte[1]);
            try
            {
                var provider = AdvertisingProviderFactory.GetInstance(default(Theme));
                Assert.True(provider.IsEnable((AdvertisingPlace)97));
                Assert.False(provider.IsEnable((AdvertisingPlace)9));
            }
            finally
            {
                File.Delete(banner);
            }
        }
    }
}
