/*
 * Declares a command with a parameterless Execute and an Executed event.
 */
using System;
using System.Windows.Input;

namespace Veltalix.Mobile.Framework.Commands
{
    public interface IReverseCommand : ICommand
    {
         event EventHandler Executed;

         void Execute();
    }
}
