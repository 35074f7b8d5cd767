/// <summary>
/// Static logging entry points that accept their arguments and do nothing with them.
/// </summary>
public static class ConsoleProDebug
{
    public static void Clear()
    {
    }

    public static void LogToFilter(string inLog, string inFilterName)
    {
    }

    public static void Watch(string inName, string inValue)
    {
    }
}
