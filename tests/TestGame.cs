/*
 * Builds a fresh sandbox per test: a copy of the sample server data, a caches folder seeded with
 * Title.mp3, and a local HTTP server on a free loopback port. The server's URL reaches the game
 * through Conf and the environment. The in-process player is driven frame by frame through Host,
 * input goes through Player commands, and assertions read Player's text dump. Shared statics such
 * as Conf.m_strWeb are set per instance, so tests cannot run in parallel. Dispose quits the
 * player, closes the server and deletes the sandbox, so each test wraps an instance in using.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the player starts it: a sandbox of its own with the title music in its
/// caches, the web service stand-in on a loopback port serving a copy of the sample data.
/// </summary>
public sealed class TestGame : IDisposable
{
    /// <summary>
    /// Every path given to Tap and Get is relative to this root.
    /// </summary>
    public const string R = "/UI Root (3D)";

    /// <summary>
    /// Sets the variable in the native process environment, where native code reads it; on Unix,
    /// Environment.SetEnvironmentVariable only changes .NET's own copy.
    /// </summary>
    [DllImport("libc")]
    private static extern int setenv(string strName, string strValue, int iOverwrite);

    /// <summary>
    /// Walks up from the test binaries until it finds the server source, so tests must run from
    /// inside the repository tree.
    /// </summary>
    public static readonly string m_strRepo = FindRepo(AppContext.BaseDirectory);
    public readonly string m_strSandbox = Directory.CreateTempSubdirectory("game").FullName;
    public readonly string m_strData;
    public readonly string m_strCaches;
    public readonly string m_strWeb;
    private HttpListener m_Server;
    private int m_iPort;

    static TestGame()
    {
        // Registers the scenes once per process, before any instance loads one.
        Scenes.Register();
    }

    public TestGame(string strScene = "Title")
    {
        m_strData = m_strSandbox + "/ServerData";
        // The trailing slash lets callers append bare file names, as Install and the tests do.
        m_strCaches = m_strSandbox + "/Library/Caches/";
        string strSample = m_strRepo + "/stubs/Server/data";
        foreach (string strFile in Directory.GetFiles(strSample, "*", SearchOption.AllDirectories))
        {
            // Keeps each file's path relative to the sample folder: stubs/Server/data/GameInfo.xml
            // lands at ServerData/GameInfo.xml.
            string strCopy = m_strData + strFile.Substring(strSample.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
            File.Copy(strFile, strCopy);
        }
        Directory.CreateDirectory(m_strCaches);
        File.Copy(m_strRepo + "/Player/Title.mp3", m_strCaches + "Title.mp3");
        // Binding port 0 makes the OS pick a free port. The listener is stopped at once and the
        // number is kept, so StartServer can rebind the same port after StopServer and m_strWeb
        // stays valid.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        m_iPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        StartServer();
        m_strWeb = "http://127.0.0.1:" + m_iPort;
        Conf.m_strWeb = m_strWeb;
        Environment.SetEnvironmentVariable("GAME_SANDBOX", m_strSandbox);
        setenv("GAME_OFFERS_URL", m_strWeb + "/AdsSwitch", 1);
        Restart(strScene);
    }

    private static string FindRepo(string strDir)
    {
        return File.Exists(strDir + "/stubs/Server/Server.cs") ? strDir : FindRepo(Path.GetDirectoryName(strDir.TrimEnd('/')));
    }

    public void StartServer()
    {
        m_Server = Server.Start(m_iPort, m_strData);
    }
    public void StopServer()
    {
        m_Server.Close();
    }

    // Quits the player and starts it again on the same sandbox, in that scene.
    public void Restart(string strScene)
    {
        Host.Quit();
        // Clears Conf's private static instance so the next scene builds a fresh config. GetField
        // returns null if the field is renamed, and this line then throws.
        typeof(Conf).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Load(strScene);
        // Two frames let the new scene start up before the caller inspects it.
        Frames(2);
    }

    // Installs songs as the store leaves them in the caches: difficulty files, sound, images.
    public void Install(params int[] ids)
    {
        foreach (int iID in ids)
        {
            foreach (string strFile in Directory.GetFiles(m_strData + "/Files", "M" + iID + "*"))
            {
                // Overwrites earlier copies and renames .png to .mbx. For example, Install(1002)
                // copies every M1002* file from ServerData/Files into the caches.
                File.Copy(strFile, m_strCaches + Path.GetFileName(strFile).Replace(".png", ".mbx"), true);
            }
        }
    }

    public void Frames(int iCount)
    {
        for (int i = 0; i < iCount; i++)
        {
            Host.Frame();
        }
    }

    // Runs frames until the condition holds, for at most ten seconds.
    public void Until(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < 10000)
        {
            Host.Frame();
            Thread.Sleep(2);
        }
        // Checks the condition once more, so a timeout fails the test.
        Assert.True(condition());
    }

    public void UntilShows(string strText)
    {
        Until(() => Show.Contains(strText));
    }

    public string Show
    {
        get { return Player.Show(); }
    }

    public void Tap(string strPath)
    {
        // Asserting first makes a missing path fail here, at the tap.
        Assert.NotNull(GameObject.Find(R + strPath));
        Player.Run("tap " + R + strPath);
        Frames(1);
    }

    public T Get<T>(string strPath) where T : Component
    {
        return GameObject.Find(R + strPath).GetComponent<T>();
    }

    // The player as README starts it, fed these commands; its output.
    public string RunPlayer(string strCommands, string strSandbox = null)
    {
        // Runs Player.dll as its own dotnet process, fed through stdin, with the sandbox and
        // server URLs passed in its environment.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + AppContext.BaseDirectory + "Player.dll\"");
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.Environment["GAME_SANDBOX"] = strSandbox ?? m_strSandbox;
        start.Environment["GAME_WEB_URL"] = m_strWeb;
        start.Environment["GAME_OFFERS_URL"] = m_strWeb + "/AdsSwitch";
        // The in-process player is quit first, so only the child runs on the sandbox.
        Host.Quit();
        using (Process player = Process.Start(start))
        {
            player.StandardInput.Write(strCommands);
            // Closing stdin ends the command stream. Output is read to the end before WaitForExit,
            // so a full pipe cannot stall the child.
            player.StandardInput.Close();
            string strOut = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            return strOut;
        }
    }

    public void Dispose()
    {
        // The player stops before its server closes, and the sandbox it uses is deleted last.
        Host.Quit();
        m_Server.Close();
        Directory.Delete(m_strSandbox, true);
    }
}
