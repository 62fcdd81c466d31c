// Stand-in for Java.IO.File and Java.Util.Locale, over System.IO and plain strings.
using System.IO;

namespace Java.IO
{
    public class File
    {
        public File(string path) { Path = path; }
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }
        public string Path { get; }
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool Mkdirs() { if (Directory.Exists(Path)) return false; Directory.CreateDirectory(Path); return true; }
        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public class Locale
    {
        public Locale(string language) { Language = language; }
        public string Language { get; }
    }
}
