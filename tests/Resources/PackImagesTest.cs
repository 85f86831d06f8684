/*
 * Scans the program's .cs and .xaml sources for whole pack URIs that end in .png. For each URI it
 * loads the named assembly, opens that assembly's "<assembly>.g" resources and reads the stream
 * stored under the lower-cased path. A URI counts as missing when no stream is found or when its
 * first bytes lack the PNG signature. Every miss is collected, so a single failing assertion lists
 * all of them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using NUnit.Framework;

namespace DORRIFEN.Tests.Resources
{
    [TestFixture]
    public class PackImagesTest
    {
        /// <summary>
        /// The images the program's code and XAML name by a whole pack URI, looked up as WPF looks
        /// them up: in the resources "&lt;assembly&gt;.g" of the assembly the URI names, under the
        /// lower-case path.
        /// </summary>
        [Test]
        public void EveryImageAPackUriNamesIsShippedInTheAssemblyItNames()
        {
            var uris = Directory.GetFiles(Sources(), "*.*", SearchOption.AllDirectories)
                .Where(file => file.EndsWith(".cs") || file.EndsWith(".xaml"))
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), @"pack://application:,,,/\w+;component/[^""']+\.png").Select(match => match.Value))
                .ToList();
            // Fewer than ten URIs fails the test, so a scan that finds almost nothing cannot pass,
            // for example when the relative source path no longer leads to the sources.
            Assert.That(uris, Has.Count.GreaterThan(9));
            var missing = new List<string>();
            foreach (var uri in uris)
            {
                // Takes the text after ",,,/" and splits it at ";component/": part 0 is the
                // assembly name and part 1 is the image path inside it.
                var parts = uri.Substring(uri.IndexOf(",,,/") + 4).Split(";component/");
                var resources = new ResourceManager(parts[0] + ".g", Assembly.Load(parts[0]));
                using Stream image = resources.GetStream(parts[1].ToLowerInvariant());
                var signature = new byte[8];
                // Bytes 1 to 3 of every PNG file spell "PNG". A stream shorter than eight bytes is
                // also counted as missing.
                if (image == null || image.Read(signature, 0, 8) != 8 || signature[1] != 'P' || signature[2] != 'N' || signature[3] != 'G')
                {
                    missing.Add(uri);
                }
            }

            Assert.IsEmpty(missing, string.Join(", ", missing));
        }

        private static string Sources([CallerFilePath] string thisFile = "")
        {
            return Path.Combine(Path.GetDirectoryName(thisFile), "../../002_DORRIFEN/src");
        }
    }
}
