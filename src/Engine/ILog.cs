/*
 * Declares a logger with plain and format variants for messages, warnings and errors, plus one
 * method that takes an exception.
 */
using System;

namespace Engine
{
    public interface ILog
    {
        void log(string text);
        void logWarning(string text);
        void logError(string text);
        void logException(Exception ex);
        void logFormat(string text, params object[] args);
        void logWarningFormat(string text, params object[] args);
        void logErrorFormat(string text, params object[] args);
    }
}
