using System.Reflection;

// Linked into every project; each part's JALBERIO.AssemblyConstants gives the values.
[assembly: AssemblyProduct(JALBERIO.AssemblyConstants.AssemblyProduct)]
[assembly: AssemblyCompany(JALBERIO.AssemblyConstants.AssemblyCompany)]
[assembly: AssemblyCopyright(JALBERIO.AssemblyConstants.AssemblyCopyright)]
[assembly: AssemblyTrademark(JALBERIO.AssemblyConstants.AssemblyTrademark)]
[assembly: AssemblyVersion(JALBERIO.AssemblyConstants.AssemblyVersion)]
[assembly: AssemblyFileVersion(JALBERIO.AssemblyConstants.AssemblyFileVersion)]
[assembly: AssemblyInformationalVersion(JALBERIO.AssemblyConstants.AssemblyInformationalVersion)]
