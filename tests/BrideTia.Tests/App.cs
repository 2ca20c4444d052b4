// Test helper: for each test a fresh replacement service and FTP server (stubs/serve, on the same two ports all run
// long, since the app keeps the service's address once read), a fresh phone data folder, and the app started in the
// launcher's Phone.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Launcher;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class App : IDisposable
{
    static readonly string Root = FindRoot(AppContext.BaseDirectory);
    static readonly int ServicePort = FreePort(), FtpPort = FreePort();
    readonly Process serve;
    public readonly string DataDir = Directory.CreateTempSubdirectory("phone").FullName;
    public Phone Phone;
    public string Screen;

    public App()
    {
        serve = Process.Start(new ProcessStartInfo("bash", $"\"{Root}/stubs/serve\" {ServicePort} {FtpPort}")
            { RedirectStandardInput = true, RedirectStandardOutput = true });
        for (int i = 0; i < 2; i++)
        {
            var kv = (serve.StandardOutput.ReadLine() ?? throw new Exception("stubs/serve did not start")).Split('=', 2);
            Environment.SetEnvironmentVariable(kv[0], kv[1]);
        }
        Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", DataDir);
        Phone = Phone.Start();
    }

    // Runs the commands in turn and returns the last screen.
    public string Do(params string[] commands)
    {
        foreach (var c in commands) Screen = Phone.Run(c);
        return Screen;
    }

    public string Login(string user = "ajones", string password = "Jones@2024", string client = "HMG") =>
        Do($"type txtUserName {user}", $"type txtPassword {password}", $"type txtClient {client}", "tap btnLogin");

    // The app closed and started again on the same phone.
    public void Restart()
    {
        Phone.Stop();
        Phone = Phone.Start();
    }

    public void Dispose()
    {
        Phone.Stop();
        serve.StandardInput.Close();
        serve.WaitForExit(10000);
        Directory.Delete(DataDir, true);
    }

    static string FindRoot(string dir) => File.Exists(Path.Combine(dir, "BrideTia.sln")) ? dir : FindRoot(Path.GetDirectoryName(dir));

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
