using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using NUnit.Framework;

namespace DORRIFEN.Tests.Resources
{
    [TestFixture]
    public class PackImagesTest
    {
        /// <summary>
        /// The images the program loads by pack URI (ESM/MIO side menu, remote display, splash,
        /// monitoring window button, notification icons), looked up as WPF looks them up: in the
        /// resources "&lt;assembly&gt;.g" of the assembly the URI names, under the lower-case path.
        /// </summary>
        [Test]
        public void EveryImageAPackUriNamesIsShippedInTheAssemblyItNames()
        {
            var uris = new[]
            {
                "pack://application:,,,/EconResource;component/Images/MappedIO/ESM/ESM.png",
                "pack://application:,,,/EconResource;component/Images/MappedIO/MIO/MIO.png",
                "pack://application:,,,/EconResource;component/Images/ApplicationLogo.png",
                "pack://application:,,,/DORRIFEN;component/Images/logo.png",
                "pack://application:,,,/EconResource;component/Images/Window/FloatingWindowOpen.png",
                "pack://application:,,,/EconResource;component/Images/Window/FloatingWindowClose.png",
                "pack://application:,,,/EconResource;component/Images/Information_1069.png",
                "pack://application:,,,/EconResource;component/Images/SuccessIcon_1056.png",
                "pack://application:,,,/EconResource;component/Images/NormalAlert_1048.png",
                "pack://application:,,,/EconResource;component/Images/HighAlert_563.png",
            };
            var missing = new List<string>();
            foreach (var uri in uris)
            {
                var parts = uri.Substring(uri.IndexOf(",,,/") + 4).Split(";component/");
                var resources = new ResourceManager(parts[0] + ".g", Assembly.Load(parts[0]));
                using Stream image = resources.GetStream(parts[1].ToLowerInvariant());
                var signature = new byte[8];
                if (image == null || image.Read(signature, 0, 8) != 8 || signature[1] != 'P' || signature[2] != 'N' || signature[3] != 'G')
                {
                    missing.Add(uri);
                }
            }

            Assert.IsEmpty(missing, string.Join(", ", missing));
        }
    }
}
