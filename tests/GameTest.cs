using System;
using System.IO;
using System.Linq;
using net.priririx.chumpyjump;
using net.priririx.Lang;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh game, as the start does, a tenth of a second in, in English; what the
/// stand-ins print is kept in Out.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Out = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Out);
        LanguageManager.Instance.currentLang = LanguageCode.en;
        Host.Start();
        Host.Run(0.1f);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected static GameResourcesManager Game
    {
        get { return GameResourcesManager.Instance; }
    }

    protected static string Screen
    {
        get { return Host.Screen(); }
    }

    /// <summary>
    /// A tap as the start takes it, then that many seconds of frames.
    /// </summary>
    protected static void Tap(string line, float seconds = 1f)
    {
        Assert.True(Host.Tap(line), line);
        Host.Run(seconds);
    }

    protected static T Part<T>(string path) where T : Component
    {
        return Engine.ActiveComponents().OfType<T>().Single(c => Host.Path(c.gameObject) == path);
    }
}
