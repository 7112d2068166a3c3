using System;

namespace QuabeRix.Modules.SWCConsole.Scripts
{
    /// <summary>
    /// The developer-menu level a console command needs before it is listed; unmarked commands need
    /// level 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MCPLevel : Attribute
    {
        public int Level { get; }

        public MCPLevel(int level)
        {
            Level = level;
        }
    }
}
