// Stand-in for the ad service, a server this project doesn't have. It serves the ad packs in one
// folder over basicHttpBinding, with the contract of AdPack's generated client.
//
// Usage: AdServer.exe <pack folder> [url]   (url defaults to http://127.0.0.1:8100/WcfAdService)
namespace AdServer
{
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.ServiceModel;
	using System.Threading;
	using AdPack.WcfAdService;

	/// <summary>
	/// Serves &lt;folder&gt;/&lt;applicationID&gt;.pak; a pack's ID is a Guid derived from its bytes.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class AdServer : IWcfAdService
	{
		readonly string folder;

		public AdServer(string folder)
		{
			this.folder = folder;
		}

		public FileData GetAdPack(string applicationID)
		{
			var path = Path.Combine(this.folder, applicationID + ".pak");
			if (!File.Exists(path))
			{
				return null;
			}
			var bytes = File.ReadAllBytes(path);
			using (var md5 = MD5.Create())
			{
				return new FileData() { FileName = Path.GetFileName(path), File = bytes, AdPackID = new Guid(md5.ComputeHash(bytes)) };
			}
		}

		/// <summary>
		/// True when adPackID is the served pack's ID, or when the application has no pack.
		/// </summary>
		public bool IsAdPackUpdated(string applicationID, string userID, string companyID, string adPackID)
		{
			var adPack = GetAdPack(applicationID);
			return adPack == null || adPack.AdPackID.ToString() == adPackID;
		}

		public static ServiceHost Open(string folder, string url)
		{
			var host = new ServiceHost(new AdServer(folder));
			host.AddServiceEndpoint(typeof(IWcfAdService), new BasicHttpBinding(), new Uri(url));
			host.Open();
			return host;
		}

		static void Main(string[] args)
		{
			var url = args.Length > 1 ? args[1] : "http://127.0.0.1:8100/WcfAdService";
			Open(args[0], url);
			Console.WriteLine("Serving ad packs from {0} at {1}; Ctrl+C stops.", args[0], url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
