using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game, as the player starts it, in a load context of its own so that every
/// start begins with fresh statics. Relaunch starts it again on the same saved data.
/// </summary>
public sealed class GameRun : IDisposable
{
    private sealed class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name)
        {
            if (name.Name == "Game" || name.Name == "Player")
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            return null;
        }
    }

    private readonly Context m_context = new Context();
    private readonly Assembly m_game;
    private readonly Type m_program;
    private readonly string[] m_settings;

    public string DataDir { get; }
    public string LaunchOutput { get; }

    private GameRun(string dataDir, string[] settings, bool start)
    {
        DataDir = dataDir;
        m_settings = settings;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Environment.SetEnvironmentVariable("GAME_SEED", "1");
        Environment.SetEnvironmentVariable("FB_USER", null);
        Environment.SetEnvironmentVariable("FB_FRIENDS", null);
        Environment.SetEnvironmentVariable("GPG_REFUSE_SIGN_IN", null);
        foreach (string setting in settings)
        {
            int equals = setting.IndexOf('=');
            Environment.SetEnvironmentVariable(setting.Substring(0, equals), setting.Substring(equals + 1));
        }
        m_program = m_context.LoadFromAssemblyName(new AssemblyName("Player")).GetType("Program");
        m_game = m_context.LoadFromAssemblyName(new AssemblyName("Game"));
        if (start)
            LaunchOutput = Capture(() => m_program.GetMethod("Launch").Invoke(null, null));
    }

    /// <summary>A first start on a new, empty data folder; settings are NAME=value.</summary>
    public static GameRun Launch(params string[] settings)
    {
        return new GameRun(Directory.CreateTempSubdirectory("game").FullName, settings, true);
    }

    /// <summary>The game's code loaded on a new data folder, without starting the player.</summary>
    public static GameRun Load()
    {
        return new GameRun(Directory.CreateTempSubdirectory("game").FullName, new string[0], false);
    }

    /// <summary>A first start, settings as for Launch, with English picked and the first-visit tutorial closed.</summary>
    public static GameRun InMenu(params string[] settings)
    {
        return Launch(settings).ToMenu();
    }

    /// <summary>On a first start: picks English, waits for the menu and closes the first-visit tutorial.</summary>
    public GameRun ToMenu()
    {
        Do("wait 1", "click LanguageMenu SwitchLanguage usa", "wait 2", "click TutorialView Hidetutorial");
        return this;
    }

    /// <summary>A first start on the given seed, played into a run of the mode ("SurvivalGame" or "TimedGame").</summary>
    public static GameRun Playing(string mode, int seed)
    {
        GameRun game = InMenu("GAME_SEED=" + seed);
        game.Do("click Menu " + mode);
        return game;
    }

    public GameRun Relaunch()
    {
        return new GameRun(DataDir, m_settings, true);
    }

    /// <summary>Runs player commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        return Capture(() =>
        {
            foreach (string command in commands)
                m_program.GetMethod("Execute").Invoke(null, new object[] { command });
        });
    }

    public Type Type(string name)
    {
        return m_game.GetType(name, true);
    }

    /// <summary>Calls a static method of the game's code, picked by name and argument count.</summary>
    public object Call(string type, string method, params object[] args)
    {
        MethodInfo info = Type(type).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
            .First(m => m.Name == method && m.GetParameters().Length == args.Length
                && m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
        object result = null;
        Capture(() => result = info.Invoke(null, args));
        return result;
    }

    /// <summary>Reads a static field or property of the game's code.</summary>
    public object Get(string type, string member)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
        FieldInfo field = Type(type).GetField(member, flags);
        return field != null ? field.GetValue(null) : Type(type).GetProperty(member, flags).GetValue(null);
    }

    /// <summary>Calls a method of one of the game's objects, picked by name and argument count.</summary>
    public object Invoke(object target, string method, params object[] args)
    {
        return target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
    }

    /// <summary>Has the game's spawner put a circle worth `points` at x, y.</summary>
    public void Spawn(float x, float y, int points)
    {
        object position = Activator.CreateInstance(Type("UnityEngine.Vector2"), x, y);
        Invoke(Call("CircleSpawner", "GetInstance"), "SpawnCircleAtLocation", position, points, false);
    }

    private static string Capture(Action action)
    {
        TextWriter previous = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
        finally
        {
            Console.SetOut(previous);
        }
        return writer.ToString();
    }

    public void Dispose()
    {
        m_context.Unload();
    }
}
