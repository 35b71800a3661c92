using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world with a fresh persistentDataPath, and runs the client as the
/// example does (Host), through the download server stand-in.
/// </summary>
public abstract class ClientTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("mapclient").FullName;

    protected ClientTest()
    {
        PlayerLoop.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
    }

    /// <summary>Starts (or restarts) the client: loading scene, download, main scene.</summary>
    protected static void StartClient()
    {
        PlayerLoop.Reset();
        Host.Start();
    }

    /// <summary>Runs the example's commands; no script may have thrown.</summary>
    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
        Assert.Empty(PlayerLoop.errors);
    }

    /// <summary>What the commands print (texts and sounds).</summary>
    protected static string Output(params string[] commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static T Find<T>(string name)
    {
        return Host.Find(name).GetComponent<T>();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Directory.Delete(dataPath, true);
    }
}
