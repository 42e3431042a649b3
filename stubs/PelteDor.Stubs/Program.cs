// Local stand-in for the sign-in providers and the Telegram Bot API, for development and tests: program entry point.
namespace PelteDor.Stubs;

// Not top-level statements and not public, so a test project that references both this project and
// the web app does not see two global "Program" classes.
internal static class Program
{
    private static void Main(string[] args) => StubApp.Create(args).Run();
}
