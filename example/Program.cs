/*
 * Starts the host, then hands each console line to Host.Execute until input ends, quit is typed or
 * the application quits.
 */
using System;

public static class Program
{
    public static void Main()
    {
        bool quit = false;
        UnityEngine.Application.quitting += () => quit = true;
        Host.Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null && Host.Execute(line))
        {
        }
    }
}
