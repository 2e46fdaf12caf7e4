// Stands in for the asset server's bundles: each folder under assets/ is served as one zip archive named after it.
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        static byte[] Bundle(string name)
        {
            var asm = typeof(Server).Assembly;
            var files = asm.GetManifestResourceNames().Where(n => n.StartsWith("assets/" + name + "/")).ToArray();
            if (files.Length == 0) return EmptyZip;
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var f in files)
                    using (Stream s = asm.GetManifestResourceStream(f), e = zip.CreateEntry(f.Substring(name.Length + 8)).Open()) s.CopyTo(e);
            return ms.ToArray();
        }
    }
}
