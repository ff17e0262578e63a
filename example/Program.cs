using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: gives the build list, loads level 1, waits a second, presses on the ball, drags by the pull
/// (world units, default straight away from the goal), lets go, and runs until the end menu shows or
/// 5 s have passed. Then prints what the screen shows.
/// Usage: dotnet run --project example -- [pullX pullY]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Reset();
        Host.Scenes(Level.Names.Select(name => (name, name == "Level 1 - 1" ? (Action)Level.Build : null)).ToArray());
        Host.Load(4);
        Host.Run(1.2f);

        var player = GameObject.Find("Player").transform;
        var goal = GameObject.Find("Goal").transform;
        Vector2 pull = args.Length >= 2
            ? new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture))
            : ((Vector2)(player.position - goal.position)).normalized * 2;

        Host.Press(Host.ToScreen(player.position));
        Host.Frame();
        Host.Move(Host.ToScreen(player.position + (Vector3)pull));
        Host.Frame();
        Host.Release();
        Host.Frame();
        var endMenu = GameObject.Find("Canvas").transform.Cast<Transform>().First(t => t.name == "EndLevelMenu").gameObject;
        Host.Run(5, () => endMenu.activeSelf);

        Console.WriteLine("Pull: " + pull);
        Console.WriteLine("Timer: " + GameObject.Find("TimeText").GetComponent<Text>().text);
        Console.WriteLine("Shots taken: " + Variables.shotsTaken);
        Console.WriteLine("Best time text: " + GameObject.Find("Goal").GetComponent<GoalScript>().bestTimeText.text);
        Console.WriteLine("Next goal text: " + GameObject.Find("Goal").GetComponent<GoalScript>().nextGoalText.text);
        Console.WriteLine("End menu shows: " + endMenu.activeSelf);
        Console.WriteLine("Stored Level1: " + PlayerPrefs.GetFloat("Level1").ToString("F2", CultureInfo.InvariantCulture));
    }
}
