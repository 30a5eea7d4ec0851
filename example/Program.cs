/// <summary>
/// `game` runs the rules engine example.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "game")
            EngineExample.Run();
    }
}
