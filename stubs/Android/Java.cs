// Stand-in for the Java side of Mono.Android that the app calls: Java.Lang.Object and String, Java.IO.File and
// FileOutputStream on this machine's file system, and Java.Interop's [Export].
using System;

namespace Java.Lang
{
    public class Object
    {
    }

    public sealed class String : Object
    {
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        public File(string pathname) => AbsolutePath = System.IO.Path.GetFullPath(pathname);

        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child))
        {
        }

        public string AbsolutePath { get; }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);

        public bool Mkdirs() => !Exists() && System.IO.Directory.CreateDirectory(AbsolutePath).Exists;

        public bool Delete()
        {
            if (!Exists()) return false;
            System.IO.File.Delete(AbsolutePath);
            return true;
        }

        public override string ToString() => AbsolutePath;
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly System.IO.FileStream stream;

        public FileOutputStream(File file) => stream = System.IO.File.Create(file.AbsolutePath);

        public void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);

        public void Flush() => stream.Flush();

        public void Close() => stream.Dispose();
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Gives a method the Java name by which a page's script calls it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name) => Name = name;

        public string Name { get; }
    }
}
