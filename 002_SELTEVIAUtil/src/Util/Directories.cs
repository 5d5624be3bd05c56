namespace Util
{
	using System;
	using System.IO;

	/// <summary>
	/// Folders the tester keeps its files in.
	/// </summary>
	public static class Directories
	{
		/// <summary>
		/// The test report files, in "My Documents\MP-4000 Tester\Test Log Files" as on the handheld;
		/// created when missing.
		/// </summary>
		public static string TestLogFilesPath
		{
			get
			{
				string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MP-4000 Tester"), "Test Log Files");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}
