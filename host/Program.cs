/*
 * The console entry point. It picks the data folder (a .dressup-game folder under the user
 * profile, or the value after the last --data), creates it, boots the game and feeds each line to
 * GameHost.Execute.
 */
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dressup-game");
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--data") data = args[i + 1];
        Directory.CreateDirectory(data);
        Console.WriteLine("data folder: " + data);
        Console.WriteLine("commands: " + GameHost.Help);
        GameHost.Boot(data);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!GameHost.Execute(line)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + e.Message);
            }
        }
        // This runs only at end of input. A typed quit has already run.
        if (line == null) GameHost.Execute("quit"); // the end of input quits the app
        return 0;
    }
}
