/*
 * Finds, filters and runs the support console commands. CollectCommands reflects over the public
 * static methods declared on SWCConsoleCommands and keeps those carrying a ConsoleMethodAttribute.
 * It gates each one by the MCP level and the override options that DeveloperMenu holds in static
 * fields. Those fields take effect only if they are set before collection runs. CommandInvoke
 * later calls the stored MethodInfo of a chosen command.
 */
using System;
using System.Collections.Generic;
using IngameDebugConsole;
using System.Reflection;
using System.Linq;
using QuabeRix.Modules.SWCConsole.Scripts;
using UnityEngine;
using CalraTo;
using Assets.Scripts.Communication.Cloud;
using Newtonsoft.Json;
using Assets.Scripts.Sync;
using Assets.Scripts.Utility;

#nullable enable

namespace QuabeRix.Modules.SWCConsole
{
    /// <summary>
    /// This class contains all access to the Dev or Support Console. It deals with the initialisation, collection and invocation of commands
    /// </summary>
    public static class SWConsoleFunctions
    {
        /// <summary>
        /// Raw dev options string from the latest user status update.
        /// </summary>
        private static string? DevSupportOptions = null;
        
        public static void Init()
        {
            AppSyncServiceSync.onUserStatusUpdate += OnStatusUpdate;
        }

        private static void OnStatusUpdate(ResponseDto<UserStatusModel> dto)
        {
            DevSupportOptions = dto.data.UserDevOptions;
        }

        /// <summary>
        /// Collect all the available commands in the SWCConsoleCommands class
        /// </summary>
        public static ConsoleCommand[] CollectCommands()
        {
            List<ConsoleCommand> collectedCommands = new List<ConsoleCommand>();

            // DeclaredOnly leaves out inherited statics; instance and non-public methods are never
            // collected.
            MethodInfo[] commands = typeof(SWCConsoleCommands).GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static);

            // get the MCP Level, overridden when unlocked
            int mcpLevel = DeveloperMenu.MCPLevel;
            // Unset options become an empty array, so the Contains check below always has a list
            // to search.
            string[] options = DeveloperMenu.Options ?? new string[0];
            if (DeveloperMenu.IsUnlocked)
            {
                // The unlock file lifts the level to 5; a stored level of 1 then still admits
                // commands marked up to level 5.
                mcpLevel = 5;
            }

            foreach (MethodInfo method in commands)
            {
                ConsoleMethodAttribute? commandName = method.GetCustomAttributes(typeof(ConsoleMethodAttribute), false)
                    .Where(a => a is ConsoleMethodAttribute)
                    .Select(a => a as ConsoleMethodAttribute)
                    .FirstOrDefault();

                // A command named in the options skips the level check entirely.
                bool isOverridden = options.Contains(commandName?.Command);

                // if MCP level is zero and the command is not overridden, continue to next command
                if (mcpLevel == 0 && !isOverridden)
                    continue;

                if (commandName != null)
                {
                    if (!isOverridden)
                    {
                        Attribute levelAttribute = method.GetCustomAttribute(typeof(Scripts.MCPLevel), false);
                        // A method without an MCPLevel attribute counts as level 0, so it passes
                        // whenever the level is at least 1.
                        int level = 0;
                        if (levelAttribute != null)
                        {
                            level = (levelAttribute as Scripts.MCPLevel).Level;
                        }

                        // For example, level 2 admits commands marked 1 or 2 and skips those
                        // marked 3.
                        if (level > mcpLevel)
                            continue;
                    }

                    ConsoleCommand command = new ConsoleCommand(commandName.Command, commandName.Description);
                    command.Method = method;
                    command.Parameters = method.GetParameters();
                    collectedCommands.Add(command);
                }
            }

            return collectedCommands.ToArray();
        }

        /// <summary>
        /// Invokes a console command after it has been selected in the UI
        /// </summary>
        public static void CommandInvoke(ConsoleCommand command, object[] parameters)
        {
            // The methods are static, so there is no target; parameterless commands pass null
            // arguments.
            command.Method.Invoke(null, parameters);
        }
    }
}
