using System;

/// <summary>
/// The start: dotnet run --project example -- [--scene NAME] [--autostart [MS]] [--gpv3 FILE] [--language NAME],
/// then one command a line on standard input. At the end of the input the program quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var player = new Player();
        player.Start(args);
        string line;
        while (!player.HasQuit && (line = Console.ReadLine()) != null)
        {
            player.Run(line);
        }
        player.End();
    }
}
