// Test helper: for each test a fresh replacement service and FTP server (stubs/serve), a fresh phone data folder, and
// the app started in the launcher's Phone, loaded with the app into a load context of its own, so that each start has
// fresh static state as a new process on a phone would.
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Loader;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class App : IDisposable
{
    static readonly string Root = FindRoot(AppContext.BaseDirectory);
    readonly Process serve;
    public readonly string DataDir = Directory.CreateTempSubdirectory("phone").FullName;
    object phone;
    AssemblyLoadContext context;
    public string Screen;

    public App()
    {
        serve = Process.Start(new ProcessStartInfo("bash", $"\"{Root}/stubs/serve\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true });
        for (int i = 0; i < 2; i++)
        {
            var kv = (serve.StandardOutput.ReadLine() ?? throw new Exception("stubs/serve did not start")).Split('=', 2);
            Environment.SetEnvironmentVariable(kv[0], kv[1]);
        }
        Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", DataDir);
        Start();
    }

    void Start()
    {
        context = new PhoneContext();
        phone = Type("Launcher.Phone").GetMethod("Start").Invoke(null, null);
    }

    Type Type(string name) => context.LoadFromAssemblyName(new AssemblyName(name.StartsWith("Launcher") ? "Launcher" : "BrideTia")).GetType(name, true);

    // The service unreachable from now on (a refused connection), as on a network that fails while the phone is online.
    public void ServiceDown() => Environment.SetEnvironmentVariable("ENABLE_SERVICE", "http://127.0.0.1:9");

    // A static value of the app's GlobalSession, for what the screen doesn't show.
    public object Session(string name) => Type("BrideTia.GlobalSession").GetProperty(name).GetValue(null);

    // The activities on the phone's back stack, bottom first.
    public string[] Screens() => ((System.Collections.IEnumerable)context.LoadFromAssemblyName(new AssemblyName("Mono.Android"))
        .GetType("StandIn.Device", true).GetField("Stack").GetValue(null)).Cast<object>().Select(a => a.GetType().Name).ToArray();

    void Stop() => phone.GetType().GetMethod("Stop").Invoke(phone, null);

    // Runs the commands in turn and returns the last screen.
    public string Do(params string[] commands)
    {
        foreach (var c in commands) Screen = (string)phone.GetType().GetMethod("Run").Invoke(phone, new object[] { c });
        return Screen;
    }

    public string Login(string user = "ajones", string password = "Jones@2024", string client = "HMG") =>
        Do($"type txtUserName {user}", $"type txtPassword {password}", $"type txtClient {client}", "tap btnLogin");

    // The app closed and started again on the same phone.
    public void Restart()
    {
        Stop();
        Start();
    }

    public void Dispose()
    {
        Stop();
        serve.StandardInput.Close();
        serve.WaitForExit(10000);
        Directory.Delete(DataDir, true);
    }

    sealed class PhoneContext : AssemblyLoadContext
    {
        static readonly string[] Own = { "Launcher", "BrideTia", "eRecordBusiness", "Mono.Android" };

        protected override Assembly Load(AssemblyName name) =>
            Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    static string FindRoot(string dir) => File.Exists(Path.Combine(dir, "BrideTia.sln")) ? dir : FindRoot(Path.GetDirectoryName(dir));
}
