/*
 * The program's start. Unity cannot run here, so this plays the engine's part: it builds the
 * scene, runs frames and reads typed commands from standard input, one a line.
 */
using System;

public static class Program
{
    public static int Main()
    {
        var session = new Session();
        Console.WriteLine("Subwoofer planning in a room. " + Session.Help);
        Console.WriteLine(session.Run("show"));
        string line;
        while (!session.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            string output = session.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
        return 0;
    }
}
