using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene with a save folder of its own and reads what it prints.
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "brick-tests", Guid.NewGuid().ToString("N"));
    readonly StringWriter _output = new StringWriter();
    readonly TextWriter _console = Console.Out;

    protected GameTest()
    {
        Console.SetOut(_output);
        Application.persistentDataPath = SaveFolder;
    }

    // Runs the commands, as typed into the example, and gives what they printed.
    protected string Play(params string[] commands)
    {
        int from = _output.GetStringBuilder().Length;
        foreach (var command in commands) Example.Execute(command);
        return _output.ToString().Substring(from);
    }

    protected string Start()
    {
        // Each start stands for a new run of the app, where the purchaser's statics begin empty.
        foreach (var name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(Purchaser).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        int from = _output.GetStringBuilder().Length;
        Example.Start();
        return _output.ToString().Substring(from);
    }

    protected string Restart()
    {
        Example.Quit();
        return Start();
    }

    // A saved game, as GameController writes it, for the next start to restore.
    protected void Saved(int score, int balls, BrickModel[] bricks, BallItemModel[] items = null, TypeMode mode = TypeMode.BALL_1, bool over = false)
    {
        Directory.CreateDirectory(SaveFolder);
        using var file = File.Create(Path.Combine(SaveFolder, "savedGames.abc"));
        new BinaryFormatter().Serialize(file, new SaveGame
        {
            Score = score,
            NumberBall = balls,
            ModeGame = mode,
            IsGameOver = over,
            ListBrick = bricks.ToList(),
            ListBallItem = (items ?? new BallItemModel[0]).ToList(),
        });
    }

    protected static BrickModel Brick(int row, int col, int hp) => new BrickModel { Row = row, Col = col, HP = hp, IndexColor = 1 };

    protected static List<BrickModel> Bricks() => GameObject.Find("BrickManager").GetComponent<BrickManager>().ExportListBrick();

    protected static List<GameObject> Balls()
    {
        var layer = GameObject.Find("BallLayer").transform;
        return Enumerable.Range(0, layer.childCount).Select(i => layer.GetChild(i).gameObject).ToList();
    }

    protected static int Count(string text, string part) => text.Split(part).Length - 1;

    public void Dispose()
    {
        Example.Quit();
        Console.SetOut(_console);
    }
}
