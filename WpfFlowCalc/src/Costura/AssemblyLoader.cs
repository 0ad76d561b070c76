/*
 * Resolves assemblies that the runtime fails to find by serving them from resources embedded in
 * the executing assembly. Attach records the executing assembly's references and hooks
 * ResolveAssembly to the current domain's AssemblyResolve event. On each request, ResolveAssembly
 * first redirects a version mismatch on a referenced assembly, then reuses an assembly already
 * loaded in the domain. Only after both checks fail does it build a lookup key and read the
 * matching resource. Resources whose names end in .zip are inflated from Deflate data into memory
 * before their bytes go to Assembly.Load, with symbols added when a symbol resource exists under
 * the same key.
 */
namespace Costura
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Compression;
	using System.Reflection;

	static class AssemblyLoader
	{
		/// <summary>
		/// Maps a lookup key to the manifest resource holding that assembly. The key is the
		/// lower-cased simple name, prefixed with the culture name for satellite assemblies. The
		/// default comparer is case-sensitive, so keys must be spelled exactly as ResolveAssembly
		/// builds them.
		/// </summary>
		static readonly Dictionary<string, string> assemblyNames;
    	/// <summary>
    	/// Uses the same key scheme as assemblyNames but points at symbol resources;
    	/// ReadFromEmbeddedResources consults it only after the assembly itself was found.
    	/// </summary>
    	static readonly Dictionary<string, string> symbolNames;

		static AssemblyLoader()
		{
			assemblyNames = new Dictionary<string, string>();
			symbolNames = new Dictionary<string, string>();
			// Dictionary.Add throws on a repeated key, so a duplicate entry here makes the type
			// initializer fail and leaves the whole class unusable.
			assemblyNames.Add("adpack", "costura.adpack.dll.zip");
			assemblyNames.Add("agaflowcalculation", "costura.agaflowcalculation.dll.zip");
			assemblyNames.Add("de.microsoft.expression.interactions.resources", "costura.de.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("de.telerik.windows.controls.resources", "costura.de.telerik.windows.controls.resources.dll.zip");
			assemblyNames.Add("en.microsoft.expression.interactions.resources", "costura.en.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("es.microsoft.expression.interactions.resources", "costura.es.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("es.telerik.windows.controls.resources", "costura.es.telerik.windows.controls.resources.dll.zip");
			assemblyNames.Add("fr.microsoft.expression.interactions.resources", "costura.fr.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("fr.telerik.windows.controls.resources", "costura.fr.telerik.windows.controls.resources.dll.zip");
			assemblyNames.Add("galasoft.mvvmlight.extras.wpf4", "costura.galasoft.mvvmlight.extras.wpf4.dll.zip");
			assemblyNames.Add("galasoft.mvvmlight.wpf4", "costura.galasoft.mvvmlight.wpf4.dll.zip");
			assemblyNames.Add("it.microsoft.expression.interactions.resources", "costura.it.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("it.telerik.windows.controls.resources", "costura.it.telerik.windows.controls.resources.dll.zip");
			assemblyNames.Add("ja.microsoft.expression.interactions.resources", "costura.ja.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("ko.microsoft.expression.interactions.resources", "costura.ko.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("microsoft.csharp", "costura.microsoft.csharp.dll.zip");
			assemblyNames.Add("microsoft.expression.interactions", "costura.microsoft.expression.interactions.dll.zip");
			assemblyNames.Add("microsoft.practices.servicelocation", "costura.microsoft.practices.servicelocation.dll.zip");
			assemblyNames.Add("nl.telerik.windows.controls.resources", "costura.nl.telerik.windows.controls.resources.dll.zip");
			assemblyNames.Add("presentationcore", "costura.presentationcore.dll.zip");
			assemblyNames.Add("presentationframework", "costura.presentationframework.dll.zip");
			assemblyNames.Add("reachframework", "costura.reachframework.dll.zip");
			assemblyNames.Add("system.windows.interactivity", "costura.system.windows.interactivity.dll.zip");
			assemblyNames.Add("system.xml", "costura.system.xml.dll.zip");
			assemblyNames.Add("telerik.windows.controls.chart", "costura.telerik.windows.controls.chart.dll.zip");
			assemblyNames.Add("telerik.windows.controls", "costura.telerik.windows.controls.dll.zip");
			assemblyNames.Add("telerik.windows.controls.input", "costura.telerik.windows.controls.input.dll.zip");
			assemblyNames.Add("telerik.windows.controls.navigation", "costura.telerik.windows.controls.navigation.dll.zip");
			assemblyNames.Add("telerik.windows.controls.ribbonview", "costura.telerik.windows.controls.ribbonview.dll.zip");
			assemblyNames.Add("telerik.windows.data", "costura.telerik.windows.data.dll.zip");
			assemblyNames.Add("telerik.windows.documents.core", "costura.telerik.windows.documents.core.dll.zip");
			assemblyNames.Add("telerik.windows.documents", "costura.telerik.windows.documents.dll.zip");
			assemblyNames.Add("telerik.windows.documents.flow", "costura.telerik.windows.documents.flow.dll.zip");
			assemblyNames.Add("tr.telerik.windows.controls.resources", "costura.tr.telerik.windows.controls.resources.dll.zip");
			assemblyNames.Add("windowsbase", "costura.windowsbase.dll.zip");
			// The culture part keeps its mixed case because ResolveAssembly prefixes
			// CultureInfo.Name without lower-casing it, so a request for culture zh-Hans yields
			// exactly this key.
			assemblyNames.Add("zh-Hans.microsoft.expression.interactions.resources", "costura.zh-Hans.microsoft.expression.interactions.resources.dll.zip");
			assemblyNames.Add("zh-Hant.microsoft.expression.interactions.resources", "costura.zh-Hant.microsoft.expression.interactions.resources.dll.zip");
		}
		
    	/// <summary>
    	/// Scans every assembly loaded in the current domain and returns the first match, or null
    	/// when none matches.
    	/// </summary>
    	private static Assembly ReadExistingAssembly(AssemblyName name)
    	{
        	var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
  		
        	foreach (var assembly in loadedAssemblies)
        	{
            	var testName = assembly.GetName();
            	// Matches on name and culture but not version, so an assembly already in the
            	// domain is reused instead of a second copy being loaded. A name given without a
            	// culture counts as neutral.
            	if (testName.Name == name.Name && testName.CultureInfo.Name == (name.CultureInfo != null ? name.CultureInfo.Name : ""))
            	{
                	return assembly;
            	}
        	}
  
        	return null;
    	}
  
    	private static void CopyTo(Stream source, Stream destination)
    	{
        	// Copies in 81920-byte chunks until Read returns zero at the end of the source; a
        	// short read simply writes fewer bytes on that pass.
        	var buffer = new byte[81920];
        	int read;
        	while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
        	{
            	destination.Write(buffer, 0, read);
        	}
    	}
  
    	private static Stream LoadStream(string fullName)
    	{
        	var thisAssembly = Assembly.GetExecutingAssembly();

        	// Names ending in .zip are read as raw Deflate data and fully inflated into a
        	// MemoryStream. The returned stream therefore holds all the bytes and stays usable
        	// after the using blocks dispose the resource and decompression streams.
        	if (fullName.EndsWith(".zip"))
        	{
            	using (var input = thisAssembly.GetManifestResourceStream(fullName))
            	using (var decompressStream = new DeflateStream(input, CompressionMode.Decompress))
            	{
                	var memStream = new MemoryStream();
                	CopyTo(decompressStream, memStream);
                	// Rewinds so that ReadStream starts from the first inflated byte; without it,
                	// the caller would read from the end and get nothing.
                	memStream.Position = 0;
  
                	return memStream;
            	}
        	}
  
        	// Any other name is returned as the raw manifest stream, which the caller disposes.
        	return thisAssembly.GetManifestResourceStream(fullName);
    	}
	
	    /// <summary>
	    /// Returns null for a key that is not in the map, which ReadFromEmbeddedResources treats as
	    /// not embedded.
	    /// </summary>
	    private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
    	{
        	string resourceName;
  
        	if (resourceNames.TryGetValue(name, out resourceName))
        	{
            	return LoadStream(resourceName);
        	}
        	
        	return null;
    	}
  
    	private static byte[] ReadStream(Stream stream)
    	{
        	// Sizes the buffer from Length, which the MemoryStream produced for .zip resources
        	// always knows.
        	var buffer = new byte[stream.Length];
        	stream.Read(buffer, 0, buffer.Length);
        	return buffer;
    	}
  
    	private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, string requestedAssemblyName)
    	{
        	byte[] assemblyBytes;
        	// The bytes are copied out before the stream is disposed. A key missing from
        	// assemblyNames ends the lookup with null, which tells the runtime the assembly could
        	// not be resolved.
        	using (var stream = LoadStream(assemblyNames, requestedAssemblyName))
        	{
            	if (stream == null)
            	{
                	return null;
            	}
            	assemblyBytes = ReadStream(stream);
        	}
  
        	// Symbols are looked up under the same key, and their bytes are copied before the
        	// symbol stream is disposed.
        	using (var pdbStream = LoadStream(symbolNames, requestedAssemblyName))
        	{
            	//Loading the assembly with its PDB (if it has one)
            	if (pdbStream != null)
            	{
                	var pdbBytes = ReadStream(pdbStream);
                	return Assembly.Load(assemblyBytes, pdbBytes);
            	}
        	}
  
        	//Loading just the assembly
        	return Assembly.Load(assemblyBytes);
    	}

    	public static Assembly ResolveAssembly(Object sender, ResolveEventArgs e)
    	{
        	var name = new AssemblyName(e.Name);
  
        	//Check to see if the requested assembly matches any already referenced assemblies
        	foreach (var asmName in referencedAssemblies)
        	{
            	// Depends on Attach having filled referencedAssemblies. A reference with the same
            	// simple name but a different version is loaded by the referenced identity instead
            	// of the requested one.
            	if (asmName.Name == name.Name && asmName.Version != name.Version)
            	{
                	//The version doesn't match, so forward this to Assembly.Load
                	return Assembly.Load(asmName);
            	}
        	}
  
        	var existingAssembly = ReadExistingAssembly(name);
        	if (existingAssembly != null)
        	{
            	return existingAssembly;
        	}
  
        	// For a request named Telerik.Windows.Controls.resources with culture de, this gives
        	// telerik.windows.controls.resources, then de.telerik.windows.controls.resources,
        	// which maps to costura.de.telerik.windows.controls.resources.dll.zip. A neutral
        	// request keeps just the lower-cased name.
        	var requestedAssemblyName = name.Name.ToLowerInvariant();
 
        	if (name.CultureInfo != null && !string.IsNullOrEmpty(name.CultureInfo.Name))
        	{
            	requestedAssemblyName = string.Format("{0}.{1}", name.CultureInfo.Name, requestedAssemblyName);
        	}
  
        	return ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
    	}

		/// <summary>
		/// Only Attach fills this array, and ResolveAssembly iterates it, so it must be set before
		/// the handler can run.
		/// </summary>
		static AssemblyName[] referencedAssemblies;
		public static void Attach()
		{
		    // Assigned before subscribing so that the first AssemblyResolve callback already sees
		    // the reference list. Each call to Attach adds one more subscription.
		    referencedAssemblies = Assembly.GetExecutingAssembly().GetReferencedAssemblies();

		    // ResolveAssembly is called whenever the runtime can't find an assembly that is loaded by
		    // Assembly.Load or by a reference.
		    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
		}
	}
}
