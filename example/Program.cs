using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// Starts the game: the menu opens and frames run at 60 a second while typed commands, one a
/// line, are read from standard input. The screen goes to standard output, the log to standard
/// error.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        var host = new GameHost();
        while (!host.Ended && !lines.IsCompleted)
        {
            if (lines.TryTake(out string command)) Console.Write(host.Execute(command));
            else host.Frame();
        }
    }
}
