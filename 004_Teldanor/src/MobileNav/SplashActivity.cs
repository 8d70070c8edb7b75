/*
 * At launch the activity makes sure the data folder exists. It then unpacks the bundled
 * App_Data.zip into that folder when CompareBuildIds reports a change. After that it always starts
 * the main activity.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Teldanor.Mobile.MobileNav;
using Teldanor.MobileNav;
using Teldanor.MobileNav.PurchaseRegionApp;

namespace Teldanor.MobileNav
{
	[Activity (Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
	public class SplashActivity : Activity
	{		
		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);

			System.IO.Directory.CreateDirectory(Global.TeldanorFolder.AbsolutePath);
						
			Java.IO.File teldanorRootPath = Global.TeldanorFolder;
			
			if (teldanorRootPath.Exists () == false || this.CompareBuildIds(teldanorRootPath.ToString()) == true) 
			{
				string pathToNewFolder = teldanorRootPath + "/"; // New Location

				Decompress unZipper = new Decompress("", pathToNewFolder);
			
				Stream sr = this.Assets.Open("App_Data.zip");

				// The info file is unpacked first: after a failed unpack it goes, so the next start unpacks again.
				if (unZipper.unzip(sr).Result.success == false)
					File.Delete(pathToNewFolder + "App_Info.ini");
			}
	
			// This runs whether or not unpacking took place, and because NoHistory is set the
			// splash leaves no back-stack entry.
			this.StartActivity(typeof(MainActivity));
		}

		/// <summary>
		/// Returns true when the data folder has no App_Info.ini or when its BuildId differs from
		/// the bundled one. For example, a bundled BuildId:12 against a stored BuildId:11 gives
		/// true.
		/// </summary>
		private bool CompareBuildIds(string dataPath) 
		{
			// The two defaults differ, so if neither file has a BuildId line the data is unpacked
			// again.
			string previousBuildId = "Empty";
			string newBuildId = "NotDefined";

			using (var reader = new StreamReader(this.Assets.Open("App_Info.ini"))) 
			{
				string line;
				while ((line = reader.ReadLine()) != null) 
				{	
					char[] chars = {':'};
					
					// Lines are split on ':'; a line without a colon holds no value and is skipped.
					string []words = line.Split(chars);
					if (words.Length < 2) continue;
					
					string id = words[0];
					string value = words[1];	

					// Matching is exact and case-sensitive. When several BuildId lines exist the
					// last one wins, and only the text before any second colon is kept.
					if (id == "BuildId") 
					{
						newBuildId = value;
					}
				}
			}

			if (File.Exists (dataPath + "/App_Info.ini") == false) 
			{
				return true;
			}

			using (StreamReader sr = new StreamReader( dataPath + "/App_Info.ini"))
			{
				String line;
				
				while ((line = sr.ReadLine()) != null) 
				{
					char[] chars = {':'};
					
					string []words = line.Split(chars);
					if (words.Length < 2) continue;
					
					string id = words[0];
					string value = words[1];	
					
					if (id == "BuildId") 
					{
						previousBuildId = value;
					}
				}
			}



			if (newBuildId != previousBuildId)
			{
				return true;
			}

			return false;
		}
	}
}
