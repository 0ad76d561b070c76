/*
 * Asks a remote ad service whether the caller's ad pack is current and, if it is not, downloads
 * the pack and saves it under a per-user folder that is separate for each program version.
 * UpdateAdPackService returns the ID the caller should keep: the new pack's ID after a successful
 * write, otherwise the ID it was given. GetUserAppDataPath builds the save folder from the entry
 * assembly's company, product and version.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using AdPack.WcfAdService;
using System.IO;

namespace AdPack
{
	public class AdPackDownLoad
	{
		const string server = "http://adserver.example:8100/WcfAdService";

		public AdPackDownLoad()
		{
		}

		public string UpdateAdPackService(string appID, string userID, string companyName, string adPackID)
		{
			var client = new WcfAdServiceClient("SoltaTor_WcfAdService");
			// The AdService app setting, when present, replaces the built-in address; the named
			// endpoint configuration still supplies the rest.
			client.Endpoint.Address = new System.ServiceModel.EndpointAddress(ConfigurationManager.AppSettings["AdService"] ?? server);
			var isUpdated = client.IsAdPackUpdated(appID, userID, companyName, adPackID);
			if (!isUpdated)
			{
				var adPack = client.GetAdPack(appID);
				client.Close();
				if (adPack != null)
				{
					try
					{
						var path = GetUserAppDataPath();
						Directory.CreateDirectory(path);
						File.WriteAllBytes(Path.Combine(path, "AdPack.pak"), adPack.File);
					}
					catch (Exception)
					{
						// The pack is not written, so the old ID stays and the next call tries again.
						return adPackID;
					}
				}
				// A null pack from the service leaves the caller's ID unchanged; otherwise the new
				// Guid is returned as text.
				return adPack != null ? adPack.AdPackID.ToString() : adPackID;
			}
			client.Close();
			return adPackID;
		}

		public static string GetUserAppDataPath()
		{
			var path = String.Empty;
			var asm = System.Reflection.Assembly.GetEntryAssembly();
			var attrs = asm.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
			// Requires the entry assembly to declare both a company and a product attribute.
			var companyAttr = (System.Reflection.AssemblyCompanyAttribute)attrs[0];
			attrs = asm.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
			var productAttr = (System.Reflection.AssemblyProductAttribute)attrs[0];
			path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			path = path + "\\" + companyAttr.Company;
			path = path + "\\" + productAttr.Product;
			// Company, product and the four-part version each add one folder level, so each
			// installed version keeps its own pack file.
			path = path + "\\" + asm.GetName().Version.ToString();
			return path;
		}
	}
}
