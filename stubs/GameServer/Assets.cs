// Stands in for the asset server's bundles: each folder under assets/ is served as one zip archive named after it;
// a model that master.json's units name (model_name) is the blank model c000_00b, its entries renamed to that name.
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        byte[] Bundle(string name)
        {
            var asm = typeof(Server).Assembly;
            var src = State.Rows("units").Any(u => (string)u["model_name"] == name) ? "c000_00b" : name;
            var files = asm.GetManifestResourceNames().Where(n => n.StartsWith("assets/" + src + "/")).ToArray();
            if (files.Length == 0) return EmptyZip;
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var f in files)
                    using (Stream s = asm.GetManifestResourceStream(f), e = zip.CreateEntry(f.Substring(src.Length + 8).Replace(src, name)).Open()) s.CopyTo(e);
            return ms.ToArray();
        }
    }
}
