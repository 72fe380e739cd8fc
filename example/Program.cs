using System;
using UnityEngine;

/// <summary>
/// Starts the game on the main menu, then plays it from the commands typed on standard input, one
/// a line, printing the screen after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.WriteLine(View.Render());
        string line;
        while ((line = Console.ReadLine()) != null && Host.Execute(line) && !Application.quit_requested)
        {
            Console.WriteLine(View.Render());
        }
    }
}
