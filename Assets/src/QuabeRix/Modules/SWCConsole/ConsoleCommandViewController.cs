/*
 * Fills a filterable scroller with the console commands available to the current user and runs the
 * chosen one. Start collects the commands and keys them by name. It builds one SelectViewContent
 * per command, whose Action routes back to OnCommandInvoked. The scroller gets the command names
 * as ids, and SetCellView and FilterFunction turn those ids back into content or into a filtered
 * id list. Parameterless commands run at once; others first prompt for a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using MaterialUI;
using QuabeRix.TELBETEC.Widgets;
using QuabeRix.TELBETEC.Widgets.ScrollerWithFilter;
using UnityEngine;
using DlgPrompt = MaterialUI.DialogPrompt;

#nullable enable

namespace QuabeRix.Modules.SWCConsole
{
    public class ConsoleCommandViewController : MonoBehaviour
    {
        [SerializeField] ScrollerFilter? _scroller;
        [SerializeField] SelectViewLabelValue? _commandViewPrefab;

        /// <summary>
        /// Keyed by command name; ToDictionary throws if two collected commands share a name.
        /// </summary>
        Dictionary<string, ConsoleCommand> _invokableCommands = new Dictionary<string, ConsoleCommand>();
        ConsoleCommand[]? _commands;

        List<SelectViewContent> _data = new List<SelectViewContent>();

        void Start()
        {
            if (_invokableCommands == null || _invokableCommands.Count == 0)
            {
                _commands = SWConsoleFunctions.CollectCommands();

                _invokableCommands = _commands.ToDictionary(c => c.Command, c => c);
            }

            BuildCommandList();
        }

        void BuildCommandList()
        {
            string[] titles = _commands!.Select(c => c.Command).ToArray();
            _data = _commands!.Select(c => new SelectViewContent
            {
                Id = c.Command,
                Label = c.Command,
                Value = c.Description,
                Action = () => OnCommandInvoked(c)

            }).ToList();

            // Every id maps to the same cell prefab, and no confirm action is passed.
            _scroller!.Init(optionIds: titles,
                getPrefabFunc: (string s) => { return _commandViewPrefab!.GetComponent<EnhancedScrollerCellView>().gameObject; },
                viewSetter: SetCellView,
                selectedConfirmAction: null,
                filterFunction: FilterFunction);
        }

        void SetCellView(EnhancedScrollerCellView cell, string id)
        {
            SelectViewLabelValue view = cell.GetComponent<SelectViewLabelValue>();
            // Ids are command names, so this finds the content built for that command.
            SelectViewContent content = _data.Find(x => x.Id == id);
            view.SetContent(content);
        }

        /// <summary>
        /// Case-insensitive substring match on name or description. For example, filter "LOG" keeps
        /// a command named "ShareLogs" or one whose description mentions "log". It returns command
        /// names, which serve as scroller ids.
        /// </summary>
        string[] FilterFunction(string filter)
        {
            return _invokableCommands.Values
                .Where(x => x.Command.ToLower().Contains(filter.ToLower()) || x.Description.ToLower().Contains(filter.ToLower()))
                .Select(x => x.Command).ToArray();
        }

        void OnCommandInvoked(ConsoleCommand command)
        {
            if (command.Parameters.Length > 0)
            {
                ShowParameterView(command);
            }
            else
            {
                SWConsoleFunctions.CommandInvoke(command, null);
            }
        }

        void ShowParameterView(ConsoleCommand command)
        {
            // The prompt covers the first parameter: its name titles the prompt and its default
            // value pre-fills the input.
            string parameterName = command.Parameters[0].Name;
            object parameterDefaultValue = command.Parameters[0].DefaultValue;

            DlgPrompt prompt = MaterialUI.DialogManager.ShowPrompt(parameterName, (string inputValue) => {
                // The typed text is converted to the parameter's type, so "5" becomes the int 5
                // for an int parameter. Text that cannot be converted makes Convert.ChangeType
                // throw.
                object parameter = Convert.ChangeType(inputValue, command.Parameters[0].ParameterType);
                object[] parameters = new object[] { parameter };
                SWConsoleFunctions.CommandInvoke(command, parameters);
            },
            I2.Loc.ScriptLocalization.common.confirm,
            $"Enter parameters for command {command.Command}",
            MaterialUI.MaterialIconHelper.GetIcon(MaterialIconEnum.HELP),
            () => { }, "");

            // Fills the field without raising its change events.
            prompt.firstInputField.inputField.SetTextWithoutNotify(parameterDefaultValue.ToString());
        }
    }
}
