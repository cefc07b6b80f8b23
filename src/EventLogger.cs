using System;

namespace TextToSpeechConverter
{
    /// <summary>
    /// Writes the program's log entries to standard output, one line each with its level
    /// </summary>
    static class EventLogger
    {
        public static void LogInformation(string message) => Log("Information", message);

        public static void LogWarning(string message) => Log("Warning", message);

        public static void LogError(string message) => Log("Error", message);

        static void Log(string level, string message) => Console.WriteLine($"{level}: {message}");
    }
}
