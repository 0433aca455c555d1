using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene, PlayerPrefs and clock are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    public static KlockiLogic2 Logic
    {
        get { return GameObject.Find("Klocki").GetComponent<KlockiLogic2>(); }
    }

    /// <summary>
    /// The example's scene after 1 s, with no records kept from another test and a repeatable
    /// board.
    /// </summary>
    public static string Begin(params string[] settings)
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Example.Load(settings);
        PlayerLoop.Run(1);
        return Example.Render();
    }

    public static string Row(string screen, int fromTop)
    {
        return screen.Split('\n')[fromTop];
    }

    /// <summary>
    /// What the stand-ins print while the action runs.
    /// </summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>
    /// Empties the board, then places blocks (column, row, value); the player's block is the
    /// one at the bottom of column 0.
    /// </summary>
    public static void Board(params (int x, int y, int value)[] blocks)
    {
        foreach (KlocekLogic[] column in Matrix()) Array.Clear(column);
        MethodInfo create = typeof(KlockiLogic2).GetMethod("CreateKlocek", Private), spawn = typeof(KlockiLogic2).GetMethod("Spawn", Private);
        foreach ((int x, int y, int value) in blocks)
        {
            spawn.Invoke(Logic, new[] { create.Invoke(Logic, new object[] { value }), x, y, false });
        }
    }

    /// <summary>
    /// The value of the block at (column, row), or null where there is none.
    /// </summary>
    public static int? Value(int x, int y)
    {
        return Matrix()[x][y]?.value;
    }

    static KlocekLogic[][] Matrix()
    {
        return (KlocekLogic[][])typeof(KlockiLogic2).GetField("matrix", Private).GetValue(Logic);
    }
}
