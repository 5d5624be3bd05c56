namespace SELTEVIA.Util.Configuration
{
	using System;
	using System.IO;
	using System.Reflection;

	/// <summary>
	/// Folders of the entry program, named after its company and product.
	/// </summary>
	public static class ApplicationPaths
	{
		/// <summary>
		/// Returns &lt;special folder&gt;\&lt;company&gt;\&lt;product&gt;\&lt;subFolder&gt; of the entry program, creating it
		/// when missing.
		/// </summary>
		/// <param name="specialFolder">The special folder to start from.</param>
		/// <param name="subFolder">The folder below the product folder; empty for the product folder itself.</param>
		/// <returns>The full path of the folder.</returns>
		public static string GetPath(Environment.SpecialFolder specialFolder, string subFolder)
		{
			// Without a managed entry point (designer, foreign host) this library names the folder.
			Assembly a = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

			string company = String.Empty;
			string product = a.GetName().Name;

			object[] attributes = a.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
			if (attributes.Length > 0)
			{
				company = ((AssemblyCompanyAttribute)attributes[0]).Company;
			}

			attributes = a.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			if ((attributes.Length > 0) && !String.IsNullOrEmpty(((AssemblyProductAttribute)attributes[0]).Product))
			{
				product = ((AssemblyProductAttribute)attributes[0]).Product;
			}

			string path = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(specialFolder), company), product), subFolder ?? String.Empty);

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}
	}
}
