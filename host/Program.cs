// The host: does Unity's part and no more. It sets the data folder and src/Resources, starts the game-server stand-in,
// creates the ProjectContext with ProjectInstaller, builds the "app" scene (AppConfigurator, Camera) and injects it,
// which starts the game, then runs frames and the commands read from standard input or a script file.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public static class Program
{
	public static int Main(string[] args)
	{
		var host = new GameHost(Path.GetFullPath("data"));
		host.start();
		var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null && host.command(line))
		{
		}
		host.stop();
		return 0;
	}
}

public class GameHost
{
	private readonly string _dataFolder;
	private GameServer.HttpGameServer _server;
	private DiContainer _container;

	public GameHost(string dataFolder)
	{
		_dataFolder = dataFolder;
	}

	/// <summary>The folder that holds what Unity's Assets/Resources held: src/Resources above this program.</summary>
	public static string resourcesFolder()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			var candidate = Path.Combine(dir.FullName, "src", "Resources");
			if (Directory.Exists(candidate))
				return candidate;
		}
		throw new DirectoryNotFoundException("src/Resources");
	}

	public void start()
	{
		Directory.CreateDirectory(_dataFolder);
		Headless.setDataPath(_dataFolder);
		Headless.setResourcesPath(resourcesFolder());
		_server = new GameServer.HttpGameServer(resourcesFolder(), Path.Combine(_dataFolder, "server"));
		_server.start();

		var context = new GameObject("ProjectContext");
		UnityEngine.Object.DontDestroyOnLoad(context);
		_container = new DiContainer();
		var installer = context.AddComponent<ProjectInstaller>();
		_container.Inject(installer);
		installer.InstallBindings();

		foreach (var scene in new[] { Scenes.app, Scenes.intro, Scenes.menu, Scenes.worldmap, Scenes.game, Scenes.shop, Scenes.buildingupgrade })
			Headless.registerScene(scene, () => buildScene(scene));
		SceneManager.LoadScene(Scenes.app);
	}

	// What the code looks up in a scene: the "Camera"; the "app" scene also holds AppConfigurator with its SpriteRenderer.
	private void buildScene(string name)
	{
		var camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		if (name != Scenes.app)
			return;
		var app = new GameObject("AppConfigurator");
		app.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		app.AddComponent<AppConfigurator>();
		_container.InjectGameObject(app);
	}

	/// <summary>Runs one command; false on quit.</summary>
	public bool command(string line)
	{
		var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return true;
		switch (parts[0])
		{
			case "wait":
				Headless.run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "screen":
				Console.WriteLine("---- screen ----");
				Console.Write(Headless.screenText());
				Console.WriteLine("----------------");
				break;
			case "click":
				if (!Headless.click(parts[1]))
					Console.WriteLine("click: no active object named " + parts[1]);
				Headless.step(1f / 30);
				break;
			case "hold":
				var held = parts[1].Split(' ');
				if (!Headless.hold(held[0], float.Parse(held[1], System.Globalization.CultureInfo.InvariantCulture)))
					Console.WriteLine("hold: no active object named " + held[0]);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	public void stop()
	{
		Headless.quit();
		PlayerPrefs.Save();
		_server.stop();
	}
}
