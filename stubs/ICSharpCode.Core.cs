// Stand-in for the IDE host's logging.
namespace ICSharpCode.Core;

public static class LoggingService
{
	public static void Error(object message) => Console.Error.WriteLine(message);
}
