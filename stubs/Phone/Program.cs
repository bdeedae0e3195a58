// Stand-in for the Android phone (not served here): like Android's launcher, it starts the app's activity marked
// [Activity(MainLauncher = true)] (found in the app projects this program references), then reads commands from
// standard input, one a line, and writes the screen after each to standard output.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;

namespace Phone
{
	static class Program
	{
		static async Task<int> Main()
		{
			var app = AppAssemblies().FirstOrDefault(a => PhoneScreen.FindMainLauncher(a) != null);
			if (app == null)
			{
				Console.Error.WriteLine("No activity with [Activity(MainLauncher = true)] in the referenced app.");
				return 1;
			}

			PhoneScreen screen;
			try
			{
				screen = await PhoneScreen.Launch(app);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("The app failed to start: " + e);
				return 1;
			}
			Console.Write(screen.Render());
			bool echo = Console.IsInputRedirected;
			string line;
			while (!screen.HasQuit && (line = Console.ReadLine()) != null)
			{
				if (echo)
					Console.WriteLine("> " + line);
				Console.Write(await screen.Run(line));
				Console.WriteLine();
			}
			return 0;
		}

		/// <summary>The project assemblies this program was built with (from its deps.json), loaded.</summary>
		static Assembly[] AppAssemblies()
		{
			var self = Assembly.GetEntryAssembly();
			var deps = Path.Combine(AppContext.BaseDirectory, self.GetName().Name + ".deps.json");
			using var doc = JsonDocument.Parse(File.ReadAllText(deps));
			return doc.RootElement.GetProperty("libraries").EnumerateObject()
				.Where(p => p.Value.GetProperty("type").GetString() == "project")
				.Select(p => p.Name.Split('/')[0])
				.Where(name => name != self.GetName().Name)
				.Select(name => { try { return Assembly.Load(new AssemblyName(name)); } catch (Exception) { return null; } })
				.Where(a => a != null)
				.ToArray();
		}
	}
}
