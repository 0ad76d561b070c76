namespace AdPackExample
{
	using System;
	using AdPack;

	/// <summary>
	/// Brings this application's ad pack up to date: AdPackExample.exe [applicationID] [adPackID]
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			var appID = args.Length > 0 ? args[0] : "WpfFlowCalc";
			var adPackID = args.Length > 1 ? args[1] : "";
			var newID = new AdPackDownLoad().UpdateAdPackService(appID, Environment.UserName, "Example Company", adPackID);
			Console.WriteLine("Ad pack ID: {0}", newID);
			Console.WriteLine("Ad pack folder: {0}", AdPackDownLoad.GetUserAppDataPath());
		}
	}
}
