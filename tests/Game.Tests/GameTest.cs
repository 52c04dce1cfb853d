using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game keeps its configs and player state in static fields, read once a run. Isolated runs a
/// test body as a new run: the game, the stand-ins and this assembly loaded afresh, with its own save
/// folder. Play drives the Player as typed commands.
/// </summary>
public abstract class GameTest
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataPath, "data"));
        Environment.SetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(dataPath, "cache"));
    }

    class Run : AssemblyLoadContext
    {
        public Run() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name.StartsWith("System") || !File.Exists(file) ? null : LoadFromAssemblyPath(file);
        }
    }

    /// <summary>Runs the body (a lambda that captures nothing but this test) in a fresh run of the game.</summary>
    protected void Isolated(Action body)
    {
        Run run = new Run();
        try
        {
            Assembly tests = run.LoadFromAssemblyPath(typeof(GameTest).Assembly.Location);
            MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
            Type owner = method.DeclaringType;
            object target = owner.Name == "<>c" ? owner.GetField("<>9").GetValue(null) : Activator.CreateInstance(owner);
            method.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            run.Unload();
            // A body that uses this runs on a new test object, with a save folder of its own.
            foreach (string folder in new[] { dataPath, Path.GetDirectoryName(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")) })
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>The save file of the run.</summary>
    protected static string SavePath => Path.Combine(UnityEngine.Application.persistentDataPath, "Local/save.json");

    /// <summary>Writes a save (module name: its data as JSON; the modules not named start fresh) before the start.</summary>
    protected static void WriteSave(string modules)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
        File.WriteAllText(SavePath, "{" + modules + "}");
    }

    protected static string Save() => File.ReadAllText(SavePath);

    /// <summary>An HTTP server on 127.0.0.1 answering each request, named in the setting (format gets host:port) till disposed.</summary>
    protected sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string setting;
        public readonly string url;

        public Server(Func<HttpListenerRequest, byte[]> answer, string setting, string format)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://" + address + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            this.setting = setting;
            if (setting != null)
                Environment.SetEnvironmentVariable(setting, string.Format(format, address));
            Task.Run(() =>
            {
                try
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = listener.GetContext();
                        byte[] body = answer(context.Request);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            });
        }

        public void Dispose()
        {
            listener.Close();
            if (setting != null)
                Environment.SetEnvironmentVariable(setting, null);
        }
    }

    /// <summary>A statistics server (the GAME_STATS_URL setting) till disposed, keeping the query of each upload.</summary>
    protected sealed class Stats : IDisposable
    {
        readonly List<string> queries = new List<string>();
        readonly Server server;

        public Stats()
        {
            server = new Server(request => { lock (queries) queries.Add(request.Url.Query); return new byte[0]; }, "GAME_STATS_URL", "http://{0}/");
        }

        /// <summary>Whether an upload holding the text arrives within 5 s (uploads go out at once, frames or not).</summary>
        public bool Uploaded(string text)
        {
            for (int i = 0; i < 250; i++, Thread.Sleep(20))
                lock (queries)
                    if (queries.Exists(q => q.Contains(text)))
                        return true;
            return false;
        }

        public void Dispose() => server.Dispose();
    }


    /// <summary>Runs the Player's commands, one a line; returns what they printed.</summary>
    protected static string Play(string commands)
    {
        StringWriter output = new StringWriter();
        foreach (string line in commands.Split('\n'))
            Player.Command(line, output);
        return output.ToString();
    }

    /// <summary>Starts the program as the README does and waits for the enter button (skipping the opening).</summary>
    protected static string StartToEnterButton()
    {
        Player.Start();
        return Play("wait 10\nhold\nwait 3\nrelease\nwait 5\nshow");
    }
}
