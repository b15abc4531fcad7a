/*
 * Hands out a new console logger on each call, named by the type's short name without namespace.
 */
using ProjectBase.Logging;
using System;

namespace ProjectBase.Tools.Logging.Wrapper
{
    public class LoggerFactory
    {
        public ILogger GetLogger(Type type)
        {
            return GetLogger(type.Name);
        }

        public ILogger GetLogger(string name)
        {
            return new ConsoleLogger(name);
        }
    }
}
