// Stand-in for Java's java.io.File: a path on the host's file system.
namespace Java.IO
{
	public partial class File
	{
		public File(string pathname)
		{
			Path = pathname;
		}

		public string Path { get; }
		public string AbsolutePath => System.IO.Path.GetFullPath(Path);

		public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);

		/// <summary>Size in bytes; 0 for a missing file, as in Java.</summary>
		public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;

		public override string ToString() => Path;
	}
}
