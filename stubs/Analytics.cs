// Stand-in for the analytics plug-in: it prints the session start and each event.
public class FlurryCrossplatform
{
    public static readonly FlurryCrossplatform Instance = new FlurryCrossplatform();

    public void onStartSession(string apiKey) { System.Console.WriteLine("analytics: session started"); }
    public static void logEvent(string name) { System.Console.WriteLine("analytics: " + name); }
}
