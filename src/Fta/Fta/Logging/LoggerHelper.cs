/*
 * Shares one logger factory through a static field, which the classes here read directly.
 */
using ProjectBase.Logging;
using System;

namespace ProjectBase.Tools.Logging.Wrapper
{
    public static class LoggerHelper
    {
        public static readonly LoggerFactory LoggerFactory = new LoggerFactory();

        public static ILogger GetLogger(Type type)
        {
            return LoggerFactory.GetLogger(type);
        }
    }
}
