/*
 * An ICommand that also exposes OnCanExecuteChanged for callers to invoke.
 */
using System.Reflection;
using System.Windows.Input;

namespace Ticket.WPF.Util
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IInvokeCanExecuteCommand : ICommand
    {
        void OnCanExecuteChanged();
    }
}
