// Stand-in for the Unity player's start: `dotnet run --project stubs/UnityPlayer [scene]`, then commands on standard input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Player player = new Player();
        player.Start(args.Length > 0 ? args[0] : null);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Execute(line)) break;
        }
        return 0;
    }
}
